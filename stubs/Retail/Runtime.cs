// Stand-in for the retail commerce runtime (Microsoft.Dynamics.Commerce.Runtime): an in-memory back office of one
// channel, seeded from a JSON file; it keeps carts, orders, customers, loyalty cards and wish lists and prices carts,
// and serves the channel's catalogs, categories, product attributes and products.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Newtonsoft.Json;
using Address = Microsoft.Dynamics.Commerce.Runtime.DataModel.Address;
using ChannelConfiguration = Microsoft.Dynamics.Commerce.Runtime.DataModel.ChannelConfiguration;

namespace Microsoft.Dynamics.Commerce.Runtime
{
    /// <summary>
    /// The back office of one channel: the seed plus what the jobs write.
    /// </summary>
    public sealed class CommerceRuntime : IDisposable
    {
        /// <summary>The back offices of the process, one per seed file, shared by every runtime made on it.</summary>
        private static readonly ConcurrentDictionary<string, RetailSeed> Seeds = new ConcurrentDictionary<string, RetailSeed>();

        private long sequence = 1000;

        /// <summary>A runtime for the channel; channel 0 is the anonymous runtime, which serves no channel.</summary>
        internal CommerceRuntime(RetailSeed seed, long channelId)
        {
            this.Seed = seed;
            this.Channel = seed.Channels.FirstOrDefault(c => c.RecordId == channelId);
            if (this.Channel == null && channelId != 0)
            {
                throw new ConfigurationException("Microsoft_Dynamics_Commerce_Runtime_InvalidChannelConfiguration");
            }

            foreach (var customer in seed.Customers)
            {
                this.Customers[customer.AccountNumber] = customer;
            }

            foreach (var card in seed.LoyaltyCards)
            {
                this.LoyaltyCards[card.CardNumber] = card;
            }
        }

        internal RetailSeed Seed { get; }

        internal ChannelData Channel { get; }

        /// <summary>The configuration the runtime was created with (null for the transaction service's own runtime).</summary>
        internal Configuration.CommerceRuntimeConfiguration Configuration { get; private set; }

        /// <summary>
        /// Carts, orders, customers, loyalty cards, wish lists and activations are kept per runtime
        /// instance, in memory. A cart saved through one runtime cannot be found through another
        /// runtime made on the same seed file, and nothing outlives the process. This is unlike the
        /// real runtime, which keeps these in the channel database.
        /// </summary>
        internal ConcurrentDictionary<string, Cart> Carts { get; } = new ConcurrentDictionary<string, Cart>();

        internal ConcurrentDictionary<string, SalesTransaction> Orders { get; } = new ConcurrentDictionary<string, SalesTransaction>();

        internal ConcurrentDictionary<string, Customer> Customers { get; } = new ConcurrentDictionary<string, Customer>(StringComparer.OrdinalIgnoreCase);

        internal ConcurrentDictionary<string, LoyaltyCard> LoyaltyCards { get; } = new ConcurrentDictionary<string, LoyaltyCard>();

        internal ConcurrentDictionary<string, WishList> WishLists { get; } = new ConcurrentDictionary<string, WishList>();

        /// <summary>Activation tokens sent by e-mail (there is no mail server), by e-mail address.</summary>
        internal ConcurrentDictionary<string, string> Activations { get; } = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// A runtime for the principal's channel on the back office that the initialized configuration opened.
        /// </summary>
        public static CommerceRuntime Create(Configuration.CommerceRuntimeConfiguration configuration, CommercePrincipal principal)
        {
            return new CommerceRuntime(configuration.Seed, principal.Identity.ChannelId) { Configuration = configuration };
        }

        /// <summary>Nothing to release: the back office lives in the process.</summary>
        public void Dispose()
        {
        }

        internal static CommerceRuntime Load(string seedFile, long channelId)
        {
            return new CommerceRuntime(LoadSeed(seedFile), channelId);
        }

        /// <summary>The back office of the seed file, read once per process.</summary>
        internal static RetailSeed LoadSeed(string seedFile)
        {
            return Seeds.GetOrAdd(Path.GetFullPath(seedFile), path => JsonConvert.DeserializeObject<RetailSeed>(File.ReadAllText(path)));
        }

        /// <summary>A deep copy through JSON, so stored data is not shared with what is handed out.</summary>
        internal static T Copy<T>(object source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        internal string NextId(string prefix)
        {
            // Each runtime counts on its own from 1000, so the first NextId("C") gives "C1001".
            // Two runtimes on the same seed can therefore hand out the same id, unlike the real
            // runtime's ids.
            return prefix + Interlocked.Increment(ref this.sequence);
        }

        internal Product FindProduct(long listingId)
        {
            var product = this.Seed.Products.FirstOrDefault(p => p.RecordId == listingId);
            if (product == null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_UnableToFindListing");
            }

            return product;
        }

        internal ChannelData FindChannel(long channelId)
        {
            var channel = this.Seed.Channels.FirstOrDefault(c => c.RecordId == channelId);
            if (channel == null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return channel;
        }

        internal Customer FindCustomer(string accountNumber)
        {
            Customer customer;
            if (string.IsNullOrEmpty(accountNumber) || !this.Customers.TryGetValue(accountNumber, out customer))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return customer;
        }

        /// <summary>A known card; a usable one (to pay or to put on a cart) must not be blocked.</summary>
        internal LoyaltyCard FindLoyaltyCard(string cardNumber, bool usable)
        {
            LoyaltyCard card;
            if (string.IsNullOrEmpty(cardNumber) || !this.LoyaltyCards.TryGetValue(cardNumber, out card))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_InvalidLoyaltyCardNumber");
            }

            if (usable && card.CardTenderType == LoyaltyCardTenderType.Blocked)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_BlockedLoyaltyCard");
            }

            return card;
        }

        internal Cart GetCart(string cartId)
        {
            Cart cart;
            if (string.IsNullOrEmpty(cartId) || !this.Carts.TryGetValue(cartId, out cart))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_CartNotFound");
            }

            return cart;
        }

        /// <summary>
        /// A cart to change: a customer's cart only changes for that customer, an anonymous cart for anyone.
        /// </summary>
        internal Cart GetCartForWrite(string cartId, string customerId)
        {
            var cart = this.GetCart(cartId);
            if (!string.IsNullOrEmpty(cart.CustomerId) && !string.Equals(cart.CustomerId, customerId, StringComparison.OrdinalIgnoreCase))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_AuthorizationFailed");
            }

            return cart;
        }

        /// <summary>The customer's active cart: the last shopping cart written with the customer's id.</summary>
        internal Cart GetActiveCart(string customerId)
        {
            return string.IsNullOrEmpty(customerId) ? null : this.Carts.Values
                .Where(c => c.CartType == CartType.Shopping && string.Equals(c.CustomerId, customerId, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(c => c.ModifiedDateTime)
                .FirstOrDefault();
        }

        internal Cart Save(Cart cart)
        {
            this.Price(cart);
            cart.ModifiedDateTime = DateTimeOffset.UtcNow;
            this.Carts[cart.Id] = cart;
            return cart;
        }

        /// <summary>
        /// The discounts in force on the date: automatic ones, those whose code is given, those of the given tiers.
        /// </summary>
        internal IEnumerable<Discount> Discounts(long productId, DateTime date, ICollection<string> codes, IEnumerable<long> tierIds)
        {
            return this.Seed.Discounts.Where(d =>
                (d.ProductIds == null || d.ProductIds.Count == 0 || d.ProductIds.Contains(productId))
                && (d.DiscountCode == null || codes.Contains(d.DiscountCode, StringComparer.OrdinalIgnoreCase))
                && (d.AffiliationLoyaltyTierId == null || (tierIds != null && tierIds.Contains(d.AffiliationLoyaltyTierId.Value)))
                && (d.ValidFrom == null || d.ValidFrom <= date) && (d.ValidTo == null || date <= d.ValidTo));
        }

        /// <summary>The record ids of the tiers the cards hold on the date.</summary>
        internal IEnumerable<long> TierIds(IEnumerable<LoyaltyCard> cards, DateTime date)
        {
            return cards.SelectMany(c => c.LoyaltyGroups)
                .SelectMany(g => g.LoyaltyCardTiers ?? new Collection<LoyaltyCardTier>())
                .Where(t => t.ValidFrom <= date && date <= t.ValidTo)
                .Select(t => t.LoyaltyTierRecordId);
        }

        /// <summary>
        /// Prices every line from the seeded products and discounts (with the tiers of the cart's loyalty card) and totals
        /// the cart, with the channel's tax rate.
        /// </summary>
        internal void Price(Cart cart)
        {
            LoyaltyCard card;
            var tierIds = cart.LoyaltyCardId != null && this.LoyaltyCards.TryGetValue(cart.LoyaltyCardId, out card) ? this.TierIds(new[] { card }, DateTime.UtcNow).ToList() : null;
            foreach (var line in cart.CartLines)
            {
                var data = line.LineData;
                if (!line.IsGiftCardLine)
                {
                    // A gift card line keeps the price it was given. Every other line has its
                    // price reset to the seeded BasePrice on each Price or Save, so a price set by
                    // the caller does not last.
                    data.Price = this.FindProduct(data.ProductId).BasePrice;
                }

                var discounts = this.Discounts(data.ProductId, DateTime.UtcNow, cart.DiscountCodes, tierIds).ToList();
                var gross = data.Price * data.Quantity;
                data.DiscountLines = new Collection<DiscountLine>(discounts.Select(d => new DiscountLine { OfferName = d.OfferName, Percentage = d.Percent }).ToList());
                // All matching discounts are added together and capped at 100 percent, rather than
                // chosen by a pricing engine as in the real runtime. For example, at price 20,
                // quantity 3 and discounts of 10 and 15 percent, the gross is 60 and the discount
                // is 15.00. With a channel TaxRate of 0.08, the tax is 45 × 0.08 = 3.60 and the
                // line total is 48.60.
                data.DiscountAmount = Math.Round(gross * Math.Min(100m, discounts.Sum(d => d.Percent)) / 100m, 2);
                // Tax is one flat channel rate applied to the discounted amount, and it is rounded
                // per line to two places. The real runtime uses tax codes instead.
                data.TaxAmount = data.TaxAmountExclusive = Math.Round((gross - data.DiscountAmount) * this.Channel.TaxRate, 2);
                data.TotalAmount = gross - data.DiscountAmount + data.TaxAmount;
                line.PromotionLines = new Collection<string>(discounts.Select(d => d.OfferName).ToList());
            }

            cart.SubtotalAmount = cart.CartLines.Sum(l => l.Price * l.Quantity);
            cart.DiscountAmount = cart.CartLines.Sum(l => l.LineData.DiscountAmount);
            cart.TaxAmount = cart.CartLines.Sum(l => l.LineData.TaxAmount);
            // ChargeAmount is never calculated here. It is carried into the total as whatever the
            // cart already holds.
            cart.TotalAmount = cart.SubtotalAmount - cart.DiscountAmount + cart.TaxAmount + cart.ChargeAmount;
            cart.PromotionLines = new Collection<string>(cart.CartLines.SelectMany(l => l.PromotionLines).Distinct().ToList());
        }

        /// <summary>
        /// Checks a shipping address against the channel's countries and states; every fault is one validation failure.
        /// </summary>
        internal void Validate(Address address)
        {
            var failures = new List<DataValidationFailure>();
            const string Invalid = "Microsoft_Dynamics_Commerce_Runtime_InvalidShippingAddress";
            if (!this.Channel.Countries.Any(c => string.Equals(c.CountryCode, address.Country, StringComparison.OrdinalIgnoreCase)))
            {
                failures.Add(new DataValidationFailure(Invalid, "Country"));
            }

            var states = this.Channel.States.Where(s => string.Equals(s.CountryCode, address.Country, StringComparison.OrdinalIgnoreCase)).ToList();
            if (states.Count > 0 && !states.Any(s => string.Equals(s.StateId, address.State, StringComparison.OrdinalIgnoreCase)))
            {
                failures.Add(new DataValidationFailure(Invalid, "STATEPROVINCEID"));
            }

            if (string.IsNullOrWhiteSpace(address.City))
            {
                failures.Add(new DataValidationFailure(Invalid, "City"));
            }

            if (string.IsNullOrWhiteSpace(address.ZipCode))
            {
                failures.Add(new DataValidationFailure(Invalid, "ZIPPOSTALCODE"));
            }

            if (failures.Count > 0)
            {
                throw new DataValidationException("Microsoft_Dynamics_Commerce_Runtime_AggregateValidationError", failures);
            }
        }
    }

    /// <summary>The seed file's content.</summary>
    internal sealed class RetailSeed
    {
        public List<ChannelData> Channels { get; set; } = new List<ChannelData>();

        public List<Product> Products { get; set; } = new List<Product>();

        public List<Discount> Discounts { get; set; } = new List<Discount>();

        public List<Customer> Customers { get; set; } = new List<Customer>();

        public List<LoyaltyCard> LoyaltyCards { get; set; } = new List<LoyaltyCard>();

        public List<LoyaltyCardTransaction> LoyaltyTransactions { get; set; } = new List<LoyaltyCardTransaction>();

        public List<GiftCardInformation> GiftCards { get; set; } = new List<GiftCardInformation>();

        public List<StoreProductAvailability> Stores { get; set; } = new List<StoreProductAvailability>();
    }

    /// <summary>
    /// A channel: the online channel, its configuration, tax rate, tender, card and delivery modes, countries and
    /// states, its catalogs, category hierarchy, product attributes and the listings deleted from its catalogs.
    /// </summary>
    internal sealed class ChannelData : OnlineChannel
    {
        public ChannelConfiguration Configuration { get; set; }

        public decimal TaxRate { get; set; }

        public List<TenderType> TenderTypes { get; set; } = new List<TenderType>();

        public List<CardTypeInfo> CardTypes { get; set; } = new List<CardTypeInfo>();

        public List<DeliveryOption> DeliveryModes { get; set; } = new List<DeliveryOption>();

        public List<CountryRegionInfo> Countries { get; set; } = new List<CountryRegionInfo>();

        public List<StateProvinceInfo> States { get; set; } = new List<StateProvinceInfo>();

        public List<ProductCatalog> Catalogs { get; set; } = new List<ProductCatalog>();

        public List<Category> Categories { get; set; } = new List<Category>();

        public List<AttributeProduct> ProductAttributes { get; set; } = new List<AttributeProduct>();

        public List<DeletedListing> DeletedListings { get; set; } = new List<DeletedListing>();
    }

    /// <summary>A product listing removed from a catalog, and when.</summary>
    internal sealed class DeletedListing
    {
        public long CatalogId { get; set; }

        public long ProductId { get; set; }

        public DateTimeOffset DeletedOn { get; set; }
    }

    /// <summary>A percentage off: automatic, by code, or for an affiliation tier; for some products or all.</summary>
    internal sealed class Discount
    {
        public string OfferName { get; set; }

        public decimal Percent { get; set; }

        public List<long> ProductIds { get; set; }

        public string DiscountCode { get; set; }

        public long? AffiliationLoyaltyTierId { get; set; }

        public DateTime? ValidFrom { get; set; }

        public DateTime? ValidTo { get; set; }
    }

    public class CommerceRuntimeException : Exception
    {
        public CommerceRuntimeException(string errorResourceId)
            : base(errorResourceId)
        {
            this.ErrorResourceId = errorResourceId;
        }

        public CommerceRuntimeException(string errorResourceId, string message)
            : base(message)
        {
            this.ErrorResourceId = errorResourceId;
        }

        public string ErrorResourceId { get; }
    }

    public class PaymentException : CommerceRuntimeException
    {
        public PaymentException(string errorResourceId)
            : base(errorResourceId)
        {
        }
    }

    public class ConfigurationException : CommerceRuntimeException
    {
        public ConfigurationException(string errorResourceId)
            : base(errorResourceId)
        {
        }

        public ConfigurationException(ConfigurationErrors error, string message)
            : base("Microsoft_Dynamics_Commerce_Runtime_" + error, message)
        {
        }
    }

    public enum ConfigurationErrors
    {
        InvalidChannelConfiguration
    }

    public class DataValidationException : CommerceRuntimeException
    {
        public DataValidationException(string errorResourceId, IEnumerable<DataValidationFailure> validationResults)
            : base(errorResourceId)
        {
            this.ValidationResults = new ReadOnlyCollection<DataValidationFailure>(validationResults.ToList());
        }

        public ReadOnlyCollection<DataValidationFailure> ValidationResults { get; }
    }

    public class DataValidationFailure
    {
        public DataValidationFailure(string errorResourceId, params string[] memberNames)
        {
            this.ErrorResourceId = errorResourceId;
            this.MemberNames = new ReadOnlyCollection<string>(memberNames);
        }

        public string ErrorResourceId { get; }

        public ReadOnlyCollection<string> MemberNames { get; }
    }

    /// <summary>A failure reported by a notification handler; the cause is the inner exception.</summary>
    public class NotificationException : Exception
    {
        public NotificationException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }

    public class PagedResult<T>
    {
        public PagedResult(IList<T> results)
        {
            this.Results = new ReadOnlyCollection<T>(results);
        }

        public ReadOnlyCollection<T> Results { get; }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Client
{
    public sealed class ChannelManager
    {
        private readonly CommerceRuntime runtime;

        private ChannelManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        public static ChannelManager Create(CommerceRuntime runtime)
        {
            return new ChannelManager(runtime);
        }

        public ChannelConfiguration GetChannelConfiguration()
        {
            return this.runtime.Channel.Configuration;
        }

        public long GetCurrentChannelId()
        {
            return this.runtime.Channel.RecordId;
        }

        /// <summary>The default channel that the runtime's configuration names.</summary>
        public long GetDefaultChannelId()
        {
            var value = this.runtime.Configuration?.Section?["defaultChannelId"];
            if (string.IsNullOrEmpty(value))
            {
                throw new ConfigurationException("Microsoft_Dynamics_Commerce_Runtime_ConfigurationSettingNotFound");
            }

            return long.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>A copy of the online channel with the given id.</summary>
        public OnlineChannel GetOnlineChannel(long channelId)
        {
            return CommerceRuntime.Copy<OnlineChannel>(this.runtime.FindChannel(channelId));
        }

        /// <summary>The categories of the channel with the given id, each naming its parent (0 for a top category).</summary>
        public PagedResult<Category> GetChannelCategoryHierarchy(long channelId, QueryResultSettings settings)
        {
            return new PagedResult<Category>(CommerceRuntime.Copy<List<Category>>(this.runtime.FindChannel(channelId).Categories));
        }

        /// <summary>Sets each property on the runtime's channel, replacing the one of the same name.</summary>
        public void UpdateChannelProperties(IEnumerable<ChannelProperty> channelProperties)
        {
            foreach (var property in channelProperties)
            {
                // The change is made only to the in-memory channel of the shared seed. It is seen
                // by every runtime on the same seed file and is lost when the process ends,
                // whereas the real runtime writes channel properties to its database. Names match
                // ordinally and case-sensitively.
                this.runtime.Channel.ChannelProperties.RemoveAll(p => p.Name == property.Name);
                this.runtime.Channel.ChannelProperties.Add(new ChannelProperty { Name = property.Name, Value = property.Value });
            }
        }
    }

    public sealed class ProductManager
    {
        private readonly CommerceRuntime runtime;

        private ProductManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        public static ProductManager Create(CommerceRuntime runtime)
        {
            return new ProductManager(runtime);
        }

        public PagedResult<Product> SearchProducts(ProductSearchCriteria criteria, QueryResultSettings settings)
        {
            // Only criteria.Ids is used: DataLevel and ChannelId are ignored. The seeded Product
            // objects are returned themselves, not copies, so a caller that changes one changes
            // the stored product. A product read from the real runtime is not tied to its storage
            // in this way.
            return new PagedResult<Product>(this.runtime.Seed.Products.Where(p => criteria.Ids.Contains(p.RecordId)).ToList());
        }

        /// <summary>Copies of the catalogs of the channel with the given id.</summary>
        public PagedResult<ProductCatalog> GetProductCatalogs(long channelId, QueryResultSettings settings)
        {
            return new PagedResult<ProductCatalog>(CommerceRuntime.Copy<List<ProductCatalog>>(this.runtime.FindChannel(channelId).Catalogs));
        }

        /// <summary>The product attributes of the runtime's channel.</summary>
        public ReadOnlyCollection<AttributeProduct> GetChannelProductAttributes(QueryResultSettings settings)
        {
            return new ReadOnlyCollection<AttributeProduct>(CommerceRuntime.Copy<List<AttributeProduct>>(this.runtime.Channel.ProductAttributes));
        }
    }

    public sealed class CustomerManager
    {
        private readonly CommerceRuntime runtime;

        private CustomerManager(CommerceRuntime runtime)
        {
            this.runtime = runtime;
        }

        public static CustomerManager Create(CommerceRuntime runtime)
        {
            return new CustomerManager(runtime);
        }

        public Customer GetCustomer(string accountNumber)
        {
            return this.runtime.FindCustomer(accountNumber);
        }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    public class Address
    {
        public long RecordId { get; set; }

        public string Name { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }
    }

    public class Cart
    {
        public string Id { get; set; }

        public string CustomerId { get; set; }

        public CartType CartType { get; set; }

        public string Name { get; set; }

        public DateTimeOffset? ModifiedDateTime { get; set; }

        public decimal SubtotalAmount { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal TotalAmount { get; set; }

        public string DeliveryMode { get; set; }

        public Address ShippingAddress { get; set; }

        public string LoyaltyCardId { get; set; }

        public Collection<string> DiscountCodes { get; set; } = new Collection<string>();

        public Collection<string> PromotionLines { get; set; } = new Collection<string>();

        public Collection<CartLine> CartLines { get; set; } = new Collection<CartLine>();
    }

    public class CartLine
    {
        public string LineId { get; set; }

        public string Comment { get; set; }

        public bool IsGiftCardLine { get; set; }

        public Collection<string> PromotionLines { get; set; } = new Collection<string>();

        public SalesLine LineData { get; set; } = new SalesLine();

        [JsonIgnore]
        public long ProductId => this.LineData.ProductId;

        [JsonIgnore]
        public decimal Quantity => this.LineData.Quantity;

        [JsonIgnore]
        public decimal Price => this.LineData.Price;
    }

    public class SalesLine
    {
        public string ItemId { get; set; }

        public string InventoryDimensionId { get; set; }

        public long ProductId { get; set; }

        public decimal Quantity { get; set; }

        public decimal Price { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public decimal TaxAmountExclusive { get; set; }

        public decimal TotalAmount { get; set; }

        public string DeliveryMode { get; set; }

        public string ElectronicDeliveryEmail { get; set; }

        public Address ShippingAddress { get; set; }

        public Collection<DiscountLine> DiscountLines { get; set; } = new Collection<DiscountLine>();

        /// <summary>Values stored by name, such as the storefront's "ProductDetails".</summary>
        public Dictionary<string, object> ExtensionProperties { get; set; } = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                object value;
                return this.ExtensionProperties.TryGetValue(name, out value) ? value : null;
            }

            set
            {
                this.ExtensionProperties[name] = value;
            }
        }
    }

    public class DiscountLine
    {
        public string OfferName { get; set; }

        public decimal Percentage { get; set; }
    }

    /// <summary>An order placed from a cart, kept with the cart's lines and totals.</summary>
    public class SalesTransaction : Cart
    {
        public string SalesId { get; set; }

        public string ConfirmationId { get; set; }

        public string Status { get; set; }

        public DateTimeOffset OrderPlacedDate { get; set; }

        public string ReceiptEmail { get; set; }
    }

    /// <summary>
    /// A product of one catalog: prices, categories (the last is its primary one), change tracking, kit composition,
    /// relations, its properties (default ones and per lower-case language id) and its variants.
    /// </summary>
    public class Product
    {
        public long RecordId { get; set; }

        public string ItemId { get; set; }

        public string ProductName { get; set; }

        public decimal BasePrice { get; set; }

        public decimal AdjustedPrice { get; set; }

        public long CatalogId { get; set; }

        public bool IsMasterProduct { get; set; }

        public bool IsKit { get; set; }

        public List<long> CategoryIds { get; set; } = new List<long>();

        public ChangeTrackingInformation ChangeTrackingInformation { get; set; } = new ChangeTrackingInformation();

        public ProductCompositionInformation CompositionInformation { get; set; }

        public List<RelatedProduct> RelatedProducts { get; set; } = new List<RelatedProduct>();

        public List<LinkedProduct> LinkedProducts { get; set; } = new List<LinkedProduct>();

        public ProductPropertyDictionary DefaultProductProperties { get; set; } = new ProductPropertyDictionary();

        public Dictionary<string, ProductPropertyDictionary> IndexedProductProperties { get; set; } = new Dictionary<string, ProductPropertyDictionary>();

        [JsonProperty]
        internal List<ProductVariant> Variants { get; set; } = new List<ProductVariant>();

        public ReadOnlyCollection<ProductVariant> GetVariants()
        {
            return new ReadOnlyCollection<ProductVariant>(this.Variants);
        }
    }

    public enum CommerceEntityDataLevel
    {
        Minimal,
        Standard,
        Extended,
        Complete
    }

    public class ProductSearchCriteria
    {
        public ProductSearchCriteria(long channelId)
        {
            this.ChannelId = channelId;
        }

        public long ChannelId { get; }

        public Collection<long> Ids { get; } = new Collection<long>();

        public CommerceEntityDataLevel DataLevel { get; set; }
    }

    /// <summary>Paging and sorting of a query; every query here returns all its results.</summary>
    public class QueryResultSettings
    {
    }

    /// <summary>Product properties by name.</summary>
    public class ProductPropertyDictionary : Dictionary<string, ProductProperty>
    {
    }

    public class RichMediaLocations
    {
        public RichMediaLocation[] Items { get; set; }
    }

    public class RichMediaLocation
    {
        public string Url { get; set; }

        public string AltText { get; set; }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Entities.DataEntities
{
    /// <summary>Runtime entity namespace; the transaction service imports it without using a type.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Services.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Dynamics.Retail.Diagnostics
{
    public static class NetTracer
    {
        /// <summary>Writes a traced error to standard error.</summary>
        public static void Error(Exception exception, string message)
        {
            Console.Error.WriteLine(message + " " + exception);
        }
    }
}
