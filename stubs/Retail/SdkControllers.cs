// Stand-in for the retail e-commerce SDK controllers (Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers): each
// storefront operation done on the in-memory runtime, its data mapped to the SDK's view models.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
using Address = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address;
using ChannelConfiguration = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.ChannelConfiguration;
using DataModel = Microsoft.Dynamics.Commerce.Runtime.DataModel;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers
{
    public abstract class ControllerBase
    {
        protected IConfiguration Configuration { get; private set; }

        internal CommerceRuntime Runtime => CrtUtilities.GetCommerceRuntime();

        public void SetConfiguration(IConfiguration configuration)
        {
            this.Configuration = configuration;
        }

        internal static Address ToAddress(DataModel.Address address)
        {
            return address == null ? null : new Address { RecordId = address.RecordId, Name = address.Name, Street = address.Street, City = address.City, State = address.State, ZipCode = address.ZipCode, Country = address.Country, Phone = address.Phone, Email = address.Email };
        }

        internal static DataModel.Address ToRuntimeAddress(Address address)
        {
            return address == null ? null : new DataModel.Address { RecordId = address.RecordId, Name = address.Name, Street = address.Street, City = address.City, State = address.State, ZipCode = address.ZipCode, Country = address.Country, Phone = address.Phone, Email = address.Email };
        }

        /// <summary>The amount with the channel's currency symbol, in the configured culture.</summary>
        protected string Money(decimal amount)
        {
            var culture = this.Configuration?.GetCurrentCulture();
            return CrtUtilities.GetChannelCurrencySymbol() + amount.ToString("N2", string.IsNullOrEmpty(culture) ? CultureInfo.InvariantCulture : new CultureInfo(culture));
        }

        protected string DeliveryModeDescription(string deliveryModeId)
        {
            return this.Runtime.Channel.DeliveryModes.FirstOrDefault(m => m.Id == deliveryModeId)?.Description;
        }

        /// <summary>
        /// The cart as a view model: totals and lines at every level, the rest above Minimal; line images and
        /// links come from the search engine.
        /// </summary>
        protected ShoppingCart ToShoppingCart(Cart cart, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (cart == null)
            {
                return null;
            }

            var result = new ShoppingCart
            {
                CartId = cart.Id,
                TotalAmount = cart.TotalAmount,
                TotalAmountWithCurrency = this.Money(cart.TotalAmount),
                LastModifiedDate = (cart.ModifiedDateTime ?? DateTimeOffset.UtcNow).UtcDateTime
            };

            var detailed = dataLevel > ShoppingCartDataLevel.Minimal;
            if (detailed)
            {
                result.CartType = cart.CartType;
                result.Name = cart.Name;
                result.SubtotalWithCurrency = this.Money(cart.SubtotalAmount);
                result.DiscountAmount = cart.DiscountAmount;
                result.DiscountAmountWithCurrency = this.Money(cart.DiscountAmount);
                result.ChargeAmountWithCurrency = this.Money(cart.ChargeAmount);
                result.TaxAmountWithCurrency = this.Money(cart.TaxAmount);
                result.DeliveryModeId = cart.DeliveryMode;
                result.DeliveryModeDescription = this.DeliveryModeDescription(cart.DeliveryMode);
                result.ShippingAddress = ToAddress(cart.ShippingAddress);
                result.LoyaltyCardId = cart.LoyaltyCardId;
                result.DiscountCodes.AddRange(cart.DiscountCodes);
                result.PromotionLines.AddRange(cart.PromotionLines);
            }

            var properties = searchEngine.GetListingsProperties(false, cart.CartLines.Select(l => l.ProductId).ToList(), searchEngine.ImageSearchPropertyName, searchEngine.PathSearchPropertyName);
            foreach (var line in cart.CartLines)
            {
                var data = line.LineData;
                var item = new TransactionItem
                {
                    LineId = line.LineId,
                    ItemId = data.ItemId,
                    VariantInventoryDimensionId = data.InventoryDimensionId,
                    ProductId = data.ProductId,
                    ProductDetails = (string)data["ProductDetails"],
                    Description = this.Runtime.Seed.Products.FirstOrDefault(p => p.RecordId == data.ProductId)?.ProductName,
                    Quantity = (int)data.Quantity,
                    Comment = line.Comment,
                    NetAmountWithCurrency = this.Money(data.TotalAmount - data.TaxAmountExclusive),
                    Image = new ImageInfo()
                };

                IDictionary<string, object> values;
                object value;
                if (properties.TryGetValue(data.ProductId, out values))
                {
                    item.Image = values.TryGetValue(searchEngine.ImageSearchPropertyName, out value) ? (ImageInfo)value : item.Image;
                    item.ProductUrl = values.TryGetValue(searchEngine.PathSearchPropertyName, out value) ? (string)value : null;
                }

                if (detailed)
                {
                    item.PriceWithCurrency = this.Money(data.Price);
                    item.DiscountAmount = data.DiscountAmount;
                    item.DiscountAmountWithCurrency = this.Money(data.DiscountAmount);
                    item.TaxAmountWithCurrency = this.Money(data.TaxAmount);
                    item.OfferNames = string.Join(",", data.DiscountLines.Select(d => d.OfferName));
                    item.DeliveryModeId = data.DeliveryMode;
                    item.DeliveryModeDescription = this.DeliveryModeDescription(data.DeliveryMode);
                    item.ElectronicDeliveryEmail = data.ElectronicDeliveryEmail;
                    item.ShippingAddress = ToAddress(data.ShippingAddress);
                    item.PromotionLines.AddRange(line.PromotionLines);
                }

                productValidator?.ValidateProductDetails(item.ProductDetails);
                result.Items.Add(item);
            }

            return result;
        }
    }

    public class ShoppingCartController : ControllerBase
    {
        public ShoppingCart GetShoppingCart(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            return this.ToShoppingCart(this.Runtime.GetCart(shoppingCartId), dataLevel, productValidator, searchEngine);
        }

        /// <summary>The customer's active cart, or null when the customer has none.</summary>
        public ShoppingCart GetActiveShoppingCart(string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            return this.ToShoppingCart(this.Runtime.GetActiveCart(customerId), dataLevel, productValidator, searchEngine);
        }

        /// <summary>Adds a line per listing; a cart id not known yet starts a new cart under that id.</summary>
        public ShoppingCart AddItems(string shoppingCartId, string customerId, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var runtime = this.Runtime;
            var cart = !string.IsNullOrEmpty(shoppingCartId) && runtime.Carts.ContainsKey(shoppingCartId)
                ? runtime.GetCartForWrite(shoppingCartId, customerId)
                : new Cart { Id = string.IsNullOrEmpty(shoppingCartId) ? Guid.NewGuid().ToString("N") : shoppingCartId, CustomerId = string.IsNullOrEmpty(customerId) ? null : customerId, CartType = CartType.Shopping };
            var giftCardItemId = runtime.Channel.Configuration.GiftCardItemId;
            var lines = listings.Select(listing =>
            {
                var product = runtime.FindProduct(listing.ListingId);
                if (listing.Quantity <= 0)
                {
                    throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_SalesMustHaveQuantityGreaterThanZero");
                }

                var line = new CartLine { LineId = Guid.NewGuid().ToString("N"), Comment = listing.Comment, IsGiftCardLine = product.ItemId == giftCardItemId };
                line.LineData.ProductId = product.RecordId;
                line.LineData.ItemId = product.ItemId;
                line.LineData.Quantity = listing.Quantity;
                line.LineData.Price = listing.GiftCardAmount;
                line.LineData["ProductDetails"] = listing.ProductDetails;
                return line;
            }).ToList();
            cart.CartLines.AddRange(lines);
            return this.ToShoppingCart(runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>Removes the lines with the given ids; other ids are ignored.</summary>
        public ShoppingCart RemoveItems(string shoppingCartId, string customerId, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var cart = this.Runtime.GetCartForWrite(shoppingCartId, customerId);
            var ids = lineIds.ToList();
            foreach (var line in cart.CartLines.Where(l => ids.Contains(l.LineId)).ToList())
            {
                cart.CartLines.Remove(line);
            }

            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>Sets each given line's quantity and comment; a quantity of zero or less removes the line.</summary>
        public ShoppingCart UpdateItems(string shoppingCartId, string customerId, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var cart = this.Runtime.GetCartForWrite(shoppingCartId, customerId);
            var changes = items.Select(item => Tuple.Create(this.FindLine(cart, item.LineId), item)).ToList();
            foreach (var change in changes)
            {
                change.Item1.LineData.Quantity = change.Item2.Quantity;
                change.Item1.Comment = change.Item2.Comment;
                if (change.Item2.Quantity <= 0)
                {
                    cart.CartLines.Remove(change.Item1);
                }
            }

            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>The anonymous cart becomes the customer's cart, under the same id.</summary>
        public ShoppingCart ClaimAnonymousCart(string anonymousShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            this.Runtime.FindCustomer(customerId);
            var cart = this.Runtime.GetCartForWrite(anonymousShoppingCartId, customerId);
            cart.CustomerId = customerId;
            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>Copies the lines of one cart into the customer's other cart; the first cart is left as it is.</summary>
        public ShoppingCart MoveItemsBetweenCarts(string fromShoppingCartId, string toShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var from = this.Runtime.GetCart(fromShoppingCartId);
            var to = this.Runtime.GetCartForWrite(toShoppingCartId, customerId);
            foreach (var line in from.CartLines.ToList())
            {
                var copy = CommerceRuntime.Copy<CartLine>(line);
                copy.LineId = Guid.NewGuid().ToString("N");
                to.CartLines.Add(copy);
            }

            return this.ToShoppingCart(this.Runtime.Save(to), dataLevel, productValidator, searchEngine);
        }

        /// <summary>The cart priced anew, with the offers in force on its lines as promotion lines.</summary>
        public ShoppingCart GetAllPromotionsForShoppingCart(string shoppingCartId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var cart = this.Runtime.GetCart(shoppingCartId);
            this.Runtime.Price(cart);
            return this.ToShoppingCart(cart, dataLevel, productValidator, searchEngine);
        }

        /// <summary>Adds a code that a seeded discount carries, or removes a code, then prices the cart.</summary>
        public ShoppingCart AddOrRemovePromotionCode(string shoppingCartId, string customerId, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var cart = this.Runtime.GetCartForWrite(shoppingCartId, customerId);
            var present = cart.DiscountCodes.FirstOrDefault(c => string.Equals(c, promotionCode, StringComparison.OrdinalIgnoreCase));
            if (!isAdd)
            {
                cart.DiscountCodes.Remove(present);
            }
            else if (present == null)
            {
                if (!this.Runtime.Seed.Discounts.Any(d => string.Equals(d.DiscountCode, promotionCode, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
                }

                cart.DiscountCodes.Add(promotionCode);
            }

            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>A checkout cart copied from the shopping cart, under a new id.</summary>
        public ShoppingCart CommenceCheckout(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var checkout = CommerceRuntime.Copy<Cart>(this.Runtime.GetCartForWrite(shoppingCartId, customerId));
            checkout.Id = Guid.NewGuid().ToString("N");
            checkout.CartType = CartType.CheckoutCart;
            return this.ToShoppingCart(this.Runtime.Save(checkout), dataLevel, productValidator, searchEngine);
        }

        protected CartLine FindLine(Cart cart, string lineId)
        {
            var line = cart.CartLines.FirstOrDefault(l => l.LineId == lineId);
            if (line == null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return line;
        }
    }

    public class CheckoutController : ShoppingCartController
    {
        public Collection<DeliveryOption> GetDeliveryOptionsInfo()
        {
            return new Collection<DeliveryOption>(this.Runtime.Channel.DeliveryModes.ToList());
        }

        /// <summary>The modes that ship to the (validated) address: all but e-mail and pick-up.</summary>
        public Collection<DeliveryOption> GetOrderDeliveryOptionsForShipping(string shoppingCartId, string customerId, Address shipToAddress)
        {
            this.Runtime.GetCart(shoppingCartId);
            return this.ShippingModes(shipToAddress);
        }

        public Collection<LineDeliveryOption> GetLineDeliveryOptionsForShipping(string shoppingCartId, string customerId, IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            var cart = this.Runtime.GetCart(shoppingCartId);
            return new Collection<LineDeliveryOption>(selectedLineShippingInfo
                .Select(info => new LineDeliveryOption { LineId = this.FindLine(cart, info.LineId).LineId, DeliveryOptions = this.ShippingModes(info.ShipToAddress) })
                .ToList());
        }

        /// <summary>
        /// Ship or pick up, for the cart and each line; e-mail for gift cards; item by item when there are several lines.
        /// </summary>
        public CartDeliveryPreferences GetDeliveryPreferences(string shoppingCartId)
        {
            var cart = this.Runtime.GetCart(shoppingCartId);
            var header = new Collection<DeliveryPreferenceType> { DeliveryPreferenceType.ShipToAddress, DeliveryPreferenceType.PickupFromStore };
            if (cart.CartLines.Count > 0 && cart.CartLines.All(l => l.IsGiftCardLine))
            {
                header.Add(DeliveryPreferenceType.ElectronicDelivery);
            }

            if (cart.CartLines.Count > 1)
            {
                header.Add(DeliveryPreferenceType.DeliverItemsIndividually);
            }

            return new CartDeliveryPreferences
            {
                HeaderDeliveryPreferenceTypes = header,
                LineDeliveryPreferences = new Collection<LineDeliveryPreference>(cart.CartLines.Select(l => new LineDeliveryPreference
                {
                    LineId = l.LineId,
                    DeliveryPreferenceTypes = new Collection<DeliveryPreferenceType>
                    {
                        l.IsGiftCardLine ? DeliveryPreferenceType.ElectronicDelivery : DeliveryPreferenceType.PickupFromStore,
                        DeliveryPreferenceType.ShipToAddress
                    }
                }).ToList())
            };
        }

        /// <summary>The mode, address and e-mail of the option go on the cart and on all its lines.</summary>
        public ShoppingCart SetOrderDeliveryOption(string shoppingCartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, IProductValidator productValidator, ISearchEngine searchEngine, ShoppingCartDataLevel dataLevel)
        {
            var cart = this.Runtime.GetCartForWrite(shoppingCartId, customerId);
            var address = this.Deliver(selectedDeliveryOption);
            cart.DeliveryMode = selectedDeliveryOption.DeliveryModeId;
            cart.ShippingAddress = address;
            foreach (var line in cart.CartLines)
            {
                line.LineData.DeliveryMode = selectedDeliveryOption.DeliveryModeId;
                line.LineData.ShippingAddress = address;
                line.LineData.ElectronicDeliveryEmail = selectedDeliveryOption.ElectronicDeliveryEmail;
            }

            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        public ShoppingCart SetLineDeliveryOptions(string shoppingCartId, string customerId, IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, IProductValidator productValidator, ISearchEngine searchEngine, ShoppingCartDataLevel dataLevel)
        {
            var cart = this.Runtime.GetCartForWrite(shoppingCartId, customerId);
            var changes = selectedLineDeliveryOptions.Select(o => Tuple.Create(this.FindLine(cart, o.LineId).LineData, o, this.Deliver(o))).ToList();
            foreach (var change in changes)
            {
                change.Item1.DeliveryMode = change.Item2.DeliveryModeId;
                change.Item1.ShippingAddress = change.Item3;
                change.Item1.ElectronicDeliveryEmail = change.Item2.ElectronicDeliveryEmail;
            }

            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        /// <summary>
        /// Places the order when the tenders pay the total exactly (gift cards within their balance, cards with a
        /// number); returns its confirmation id.
        /// </summary>
        public string CreateOrder(string shoppingCartId, string customerId, IEnumerable<TenderDataLine> tenderDataLines, string receiptEmail, string email)
        {
            var runtime = this.Runtime;
            var cart = runtime.GetCartForWrite(shoppingCartId, customerId);
            if (cart.CartLines.Count == 0)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_InvalidRequest");
            }

            runtime.Price(cart);
            var tenders = tenderDataLines.ToList();
            var paid = tenders.Sum(t => t.Amount);
            if (paid != cart.TotalAmount)
            {
                throw new PaymentException(paid < cart.TotalAmount ? "Microsoft_Dynamics_Commerce_Runtime_AmountDueMustBePaidBeforeCheckout" : "Microsoft_Dynamics_Commerce_Runtime_OvertenderAmountExceedsMaximumAllowedValue");
            }

            var giftCards = new List<Tuple<GiftCardInformation, decimal>>();
            // Any tender with a non-empty card number is accepted here and nothing is authorized
            // or charged, unlike the real commerce runtime, which authorizes card tenders through
            // its payment processing and can decline them.
            foreach (var tender in tenders)
            {
                if (!string.IsNullOrEmpty(tender.GiftCardId))
                {
                    var card = runtime.Seed.GiftCards.FirstOrDefault(g => g.GiftCardId == tender.GiftCardId);
                    if (card == null || card.Balance < tender.Amount)
                    {
                        throw new PaymentException("Microsoft_Dynamics_Commerce_Runtime_PaymentAmountExceedsGiftBalance");
                    }

                    giftCards.Add(Tuple.Create(card, tender.Amount));
                }
                else if (!string.IsNullOrEmpty(tender.LoyaltyCardId))
                {
                    runtime.FindLoyaltyCard(tender.LoyaltyCardId, true);
                }
                else if (string.IsNullOrEmpty(tender.PaymentCard?.CardNumber))
                {
                    throw new PaymentException("Microsoft_Dynamics_Commerce_Runtime_UnableToAuthorizePayment");
                }
            }

            giftCards.ForEach(g => g.Item1.Balance -= g.Item2);
            var order = CommerceRuntime.Copy<SalesTransaction>(cart);
            order.Id = Guid.NewGuid().ToString("N");
            order.SalesId = runtime.NextId("SO");
            order.ConfirmationId = runtime.NextId("CN");
            order.Status = "Created";
            order.OrderPlacedDate = DateTimeOffset.UtcNow;
            order.ReceiptEmail = receiptEmail;
            order.CustomerId = string.IsNullOrEmpty(customerId) ? cart.CustomerId : customerId;
            runtime.Orders[order.Id] = order;
            return order.ConfirmationId;
        }

        public Collection<CardTypeInfo> GetPaymentCardTypes()
        {
            return new Collection<CardTypeInfo>(this.Runtime.Channel.CardTypes.ToList());
        }

        /// <summary>The card's balance; an unknown card answers with no information available.</summary>
        public GiftCardInformation GetGiftCardInformation(string giftCardId)
        {
            var card = this.Runtime.Seed.GiftCards.FirstOrDefault(g => g.GiftCardId == giftCardId);
            return card == null
                ? new GiftCardInformation { GiftCardId = giftCardId }
                : new GiftCardInformation { GiftCardId = giftCardId, IsInfoAvailable = true, Balance = card.Balance, BalanceWithCurrency = this.Money(card.Balance), CurrencyCode = card.CurrencyCode };
        }

        private Collection<DeliveryOption> ShippingModes(Address address)
        {
            this.Runtime.Validate(ToRuntimeAddress(address) ?? new DataModel.Address());
            var configuration = this.Runtime.Channel.Configuration;
            return new Collection<DeliveryOption>(this.Runtime.Channel.DeliveryModes.Where(m => m.Id != configuration.EmailDeliveryModeCode && m.Id != configuration.PickupDeliveryModeCode).ToList());
        }

        /// <summary>The option's address (custom or store), checked, for a known delivery mode.</summary>
        private DataModel.Address Deliver(SelectedDeliveryOption option)
        {
            if (!string.IsNullOrEmpty(option.DeliveryModeId) && !this.Runtime.Channel.DeliveryModes.Any(m => m.Id == option.DeliveryModeId))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_UnableToFindDeliveryOptions");
            }

            var address = ToRuntimeAddress(option.CustomAddress ?? option.StoreAddress);
            if (address != null)
            {
                this.Runtime.Validate(address);
            }

            return address;
        }
    }

    public class CustomerController : ControllerBase
    {
        private IAuthorizationManager authorizationManager;

        public void SetAuthorizationManager(IAuthorizationManager authorizationManager)
        {
            this.authorizationManager = authorizationManager;
        }

        public Customer GetCustomer(string accountNumber)
        {
            var customer = this.Runtime.FindCustomer(accountNumber);
            customer.PrimaryAddress = customer.Addresses.FirstOrDefault(a => a.IsPrimary) ?? customer.Addresses.FirstOrDefault();
            return customer;
        }

        public Customer CreateCustomer(Customer customer)
        {
            if (this.SearchCustomersAndReturnCustomerId(customer.Email) != null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_DuplicateObject");
            }

            customer.AccountNumber = this.Runtime.NextId("C");
            this.Runtime.Customers[customer.AccountNumber] = customer;
            return customer;
        }

        /// <summary>
        /// The account number mapped to the user; else the customer with the e-mail address, or a new one, mapped to the user.
        /// </summary>
        public string AssociateCustomer(string email, string givenName, string surname, string userId)
        {
            UserCustomerMap map;
            if (this.authorizationManager != null && this.authorizationManager.TryReadCustomerMap(userId, out map) && !string.IsNullOrEmpty(map?.CustomerId))
            {
                return map.CustomerId;
            }

            var accountNumber = this.SearchCustomersAndReturnCustomerId(email) ?? this.CreateCustomer(new Customer { Email = email, FirstName = givenName, LastName = surname }).AccountNumber;
            this.authorizationManager?.CreateUserCustomerMap(new UserCustomerMap { UserId = userId, CustomerId = accountNumber });
            return accountNumber;
        }

        public Collection<Address> GetAddresses(string accountNumber)
        {
            return new Collection<Address>(this.Runtime.FindCustomer(accountNumber).Addresses.ToList());
        }

        /// <summary>New addresses (record id 0) are added, known ones replaced, deactivated ones removed.</summary>
        public void UpdateAddresses(string accountNumber, IEnumerable<Address> addresses)
        {
            var stored = this.Runtime.FindCustomer(accountNumber).Addresses;
            foreach (var address in addresses)
            {
                var old = stored.FirstOrDefault(a => a.RecordId == address.RecordId);
                if (address.RecordId != 0 && old == null)
                {
                    throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
                }

                stored.Remove(old);
                if (address.Deactivate)
                {
                    continue;
                }

                if (address.RecordId == 0)
                {
                    address.RecordId = long.Parse(this.Runtime.NextId(string.Empty), CultureInfo.InvariantCulture);
                }

                if (address.IsPrimary)
                {
                    stored.ToList().ForEach(a => a.IsPrimary = false);
                }

                stored.Add(address);
            }
        }

        public string SearchCustomersAndReturnCustomerId(string email)
        {
            return this.Runtime.Customers.Values.FirstOrDefault(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase))?.AccountNumber;
        }

        /// <summary>Activates the customer's account with the token sent by e-mail, if one was sent.</summary>
        public Customer CreateCustomerByEmail(string email, string activationToken, string customerId)
        {
            string sent;
            if (this.Runtime.Activations.TryGetValue(email, out sent) && sent != activationToken)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_AuthenticationFailed");
            }

            var customer = this.GetCustomer(customerId);
            this.authorizationManager?.CreateUserCustomerMap(new UserCustomerMap { UserId = email, CustomerId = customerId });
            this.Runtime.Activations.TryRemove(email, out sent);
            return customer;
        }

        public void UpdateCustomer(Customer customer)
        {
            var stored = this.Runtime.FindCustomer(customer.AccountNumber);
            stored.Email = customer.Email;
            stored.FirstName = customer.FirstName;
            stored.LastName = customer.LastName;
            stored.Phone = customer.Phone;
        }

        /// <summary>There is no mail server: the token is recorded for the activation.</summary>
        public void SendAccountActivationEmailToCustomer(string emailAddress, string emailTemplateId, string customerName, string activationUrl, string activationToken, string storefrontName)
        {
            this.Runtime.Activations[emailAddress] = activationToken;
        }
    }

    public class OrderController : ControllerBase
    {
        public Collection<SalesOrder> GetSalesOrdersByCustomer(string accountNumber, bool includeSalesLines, ISearchEngine searchEngine)
        {
            return new Collection<SalesOrder>(this.Runtime.Orders.Values
                .Where(o => string.Equals(o.CustomerId, accountNumber, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(o => o.OrderPlacedDate)
                .Select(o => this.ToSalesOrder(o, includeSalesLines, searchEngine))
                .ToList());
        }

        public SalesOrder GetCommittedSalesOrder(string salesId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            return this.Find(o => o.SalesId == salesId, includeSalesLines, searchEngine);
        }

        public SalesOrder GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            return this.Find(o => o.ConfirmationId == confirmationId, includeSalesLines, searchEngine);
        }

        public SalesOrder GetPendingSalesOrder(string transactionId, bool includeSalesLines, ISearchEngine searchEngine)
        {
            return this.Find(o => o.Id == transactionId, includeSalesLines, searchEngine);
        }

        private SalesOrder Find(Func<SalesTransaction, bool> match, bool includeSalesLines, ISearchEngine searchEngine)
        {
            var order = this.Runtime.Orders.Values.FirstOrDefault(match);
            if (order == null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return this.ToSalesOrder(order, includeSalesLines, searchEngine);
        }

        private SalesOrder ToSalesOrder(SalesTransaction order, bool includeSalesLines, ISearchEngine searchEngine)
        {
            var cart = this.ToShoppingCart(order, ShoppingCartDataLevel.All, null, searchEngine);
            return new SalesOrder
            {
                Id = order.Id,
                SalesId = order.SalesId,
                ConfirmationId = order.ConfirmationId,
                Status = order.Status,
                OrderPlacedDate = order.OrderPlacedDate.UtcDateTime,
                CustomerId = order.CustomerId,
                ReceiptEmail = order.ReceiptEmail,
                TotalAmountWithCurrency = cart.TotalAmountWithCurrency,
                SubtotalWithCurrency = cart.SubtotalWithCurrency,
                DiscountAmountWithCurrency = cart.DiscountAmountWithCurrency,
                ChargeAmountWithCurrency = cart.ChargeAmountWithCurrency,
                TaxAmountWithCurrency = cart.TaxAmountWithCurrency,
                DeliveryModeId = cart.DeliveryModeId,
                DeliveryModeDescription = cart.DeliveryModeDescription,
                ShippingAddress = cart.ShippingAddress,
                LoyaltyCardId = cart.LoyaltyCardId,
                DiscountCodes = cart.DiscountCodes,
                Items = includeSalesLines ? cart.Items : new Collection<TransactionItem>()
            };
        }
    }

    public class LoyaltyController : ControllerBase
    {
        /// <summary>
        /// Issues a new card (to the customer, if given) and puts it on the cart: the given one, else the customer's
        /// active cart, else a new cart.
        /// </summary>
        public ShoppingCart GenerateLoyaltyCardId(string cartId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var runtime = this.Runtime;
            if (!string.IsNullOrEmpty(customerId))
            {
                runtime.FindCustomer(customerId);
            }

            var cart = !string.IsNullOrEmpty(cartId)
                ? runtime.GetCartForWrite(cartId, customerId)
                : runtime.GetActiveCart(customerId) ?? new Cart { Id = Guid.NewGuid().ToString("N"), CustomerId = string.IsNullOrEmpty(customerId) ? null : customerId, CartType = CartType.Shopping };
            var card = new LoyaltyCard { CardNumber = runtime.NextId("LC"), CustomerAccount = string.IsNullOrEmpty(customerId) ? null : customerId };
            runtime.LoyaltyCards[card.CardNumber] = card;
            cart.LoyaltyCardId = card.CardNumber;
            return this.ToShoppingCart(runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }

        public Collection<LoyaltyCard> GetLoyaltyCards(string customerId)
        {
            return new Collection<LoyaltyCard>(this.Runtime.LoyaltyCards.Values.Where(c => string.Equals(c.CustomerAccount, customerId, StringComparison.OrdinalIgnoreCase)).ToList());
        }

        public LoyaltyCard GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            return this.Runtime.FindLoyaltyCard(loyaltyCardNumber, false);
        }

        public Collection<LoyaltyCard> GetAllLoyaltyCardsStatus(string customerId)
        {
            return this.GetLoyaltyCards(customerId);
        }

        /// <summary>The card's transactions for one reward point, at most topRows of them.</summary>
        public Collection<LoyaltyCardTransaction> GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows)
        {
            this.Runtime.FindLoyaltyCard(loyaltyCardNumber, false);
            return new Collection<LoyaltyCardTransaction>(this.Runtime.Seed.LoyaltyTransactions.Where(t => t.CardNumber == loyaltyCardNumber && t.RewardPointId == rewardPointId).Take(topRows).ToList());
        }

        /// <summary>Puts a usable card on the cart; a card of another customer than the cart's is refused.</summary>
        public ShoppingCart UpdateLoyaltyCardId(string cartId, string loyaltyCardId, string customerId, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            var cart = this.Runtime.GetCartForWrite(cartId, customerId);
            var card = this.Runtime.FindLoyaltyCard(loyaltyCardId, true);
            if (!string.IsNullOrEmpty(card.CustomerAccount) && !string.IsNullOrEmpty(cart.CustomerId) && !string.Equals(card.CustomerAccount, cart.CustomerId, StringComparison.OrdinalIgnoreCase))
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ConflictLoyaltyCardCustomerAndTransactionCustomer");
            }

            cart.LoyaltyCardId = card.CardNumber;
            return this.ToShoppingCart(this.Runtime.Save(cart), dataLevel, productValidator, searchEngine);
        }
    }

    public class PricingController : ControllerBase
    {
        /// <summary>
        /// Base and adjusted prices on the date: the discounts of the given tiers and of the tiers the customer's loyalty
        /// cards hold then apply. Channel 0 is the current channel; a null catalog means any catalog.
        /// </summary>
        public IEnumerable<ListingPrice> GetActiveListingPrice(long[] listingIds, long channelId, long? catalogId, DateTime date, string customerId, IEnumerable<long> affiliationLoyaltyTierIds)
        {
            var runtime = this.Runtime;
            if (channelId != 0 && channelId != runtime.Channel.RecordId)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_InvalidChannelConfiguration");
            }

            var tierIds = (affiliationLoyaltyTierIds ?? Enumerable.Empty<long>()).Concat(runtime.TierIds(runtime.LoyaltyCards.Values
                .Where(c => !string.IsNullOrEmpty(customerId) && string.Equals(c.CustomerAccount, customerId, StringComparison.OrdinalIgnoreCase)), date)).ToList();
            return runtime.Seed.Products.Where(p => listingIds.Contains(p.RecordId) && (catalogId == null || p.CatalogId == catalogId)).Select(p =>
            {
                var percent = Math.Min(100m, runtime.Discounts(p.RecordId, date, new string[0], tierIds).Sum(d => d.Percent));
                var adjusted = Math.Round(p.BasePrice * (100m - percent) / 100m, 2);
                return new ListingPrice { ListingId = p.RecordId, CurrencyCode = runtime.Channel.Configuration.Currency, BasePrice = p.BasePrice, BasePriceWithCurrency = this.Money(p.BasePrice), AdjustedPrice = adjusted, AdjustedPriceWithCurrency = this.Money(adjusted) };
            }).ToList();
        }
    }

    public class WishListController : ControllerBase
    {
        public WishList CreateWishList(WishList wishList, string customerId)
        {
            this.Runtime.FindCustomer(customerId);
            wishList.Id = this.Runtime.NextId("WL");
            wishList.CustomerId = customerId;
            wishList.IsFavorite = wishList.IsFavorite ?? false;
            wishList.WishListLines = new Collection<WishListLine>();
            this.Runtime.WishLists[wishList.Id] = wishList;
            return wishList;
        }

        public WishList GetWishList(string wishListId, string customerId, ISearchEngine searchEngine)
        {
            return this.Priced(this.Find(wishListId, customerId));
        }

        public Collection<WishList> GetWishListsForCustomer(string customerId, ISearchEngine searchEngine)
        {
            return new Collection<WishList>(this.Runtime.WishLists.Values.Where(w => w.CustomerId == customerId).Select(this.Priced).ToList());
        }

        /// <summary>One line per listing: a listing already on the list adds to its quantity.</summary>
        public WishList AddItemsToWishList(string wishListId, string customerId, IEnumerable<Listing> listings)
        {
            var wishList = this.Find(wishListId, customerId);
            foreach (var listing in listings.ToList())
            {
                var product = this.Runtime.FindProduct(listing.ListingId);
                var line = wishList.WishListLines.FirstOrDefault(l => l.ProductId == product.RecordId);
                if (line == null)
                {
                    line = new WishListLine { LineId = product.RecordId.ToString(CultureInfo.InvariantCulture), ProductId = product.RecordId };
                    wishList.WishListLines.Add(line);
                }

                line.Quantity += Math.Max(1, listing.Quantity);
            }

            return this.Priced(wishList);
        }

        /// <summary>Sets the quantity of listings on the list; zero or less removes the line.</summary>
        public WishList UpdateItemsOnWishList(string wishListId, string customerId, IEnumerable<Listing> listings)
        {
            var wishList = this.Find(wishListId, customerId);
            var changes = listings.Select(l => Tuple.Create(this.FindLine(wishList, l.ListingId.ToString(CultureInfo.InvariantCulture)), l.Quantity)).ToList();
            foreach (var change in changes)
            {
                change.Item1.Quantity = change.Item2;
                if (change.Item2 <= 0)
                {
                    wishList.WishListLines.Remove(change.Item1);
                }
            }

            return this.Priced(wishList);
        }

        /// <summary>Removes the line of the listing (a line's id is its listing id).</summary>
        public void RemoveItemFromWishList(string wishListId, string customerId, string listingId)
        {
            var wishList = this.Find(wishListId, customerId);
            wishList.WishListLines.Remove(this.FindLine(wishList, listingId));
        }

        /// <summary>A new name if one is given; the favorite flag if one is given.</summary>
        public WishList UpdateWishListProperties(WishList wishList, string customerId)
        {
            var stored = this.Find(wishList.Id, customerId);
            stored.Name = string.IsNullOrEmpty(wishList.Name) ? stored.Name : wishList.Name;
            stored.IsFavorite = wishList.IsFavorite ?? stored.IsFavorite;
            return this.Priced(stored);
        }

        public void DeleteWishList(string wishListId, string customerId)
        {
            WishList removed;
            this.Runtime.WishLists.TryRemove(this.Find(wishListId, customerId).Id, out removed);
        }

        private WishList Find(string wishListId, string customerId)
        {
            WishList wishList;
            if (string.IsNullOrEmpty(wishListId) || !this.Runtime.WishLists.TryGetValue(wishListId, out wishList) || wishList.CustomerId != customerId)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return wishList;
        }

        private WishListLine FindLine(WishList wishList, string lineId)
        {
            var line = wishList.WishListLines.FirstOrDefault(l => l.LineId == lineId);
            if (line == null)
            {
                throw new CommerceRuntimeException("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound");
            }

            return line;
        }

        private WishList Priced(WishList wishList)
        {
            foreach (var line in wishList.WishListLines)
            {
                line.PriceWithCurrency = this.Money(this.Runtime.FindProduct(line.ProductId).BasePrice);
                line.Image = line.Image ?? new ImageInfo();
            }

            return wishList;
        }
    }

    public class ChannelController : ControllerBase
    {
        public ChannelConfiguration GetChannelConfiguration()
        {
            return this.Runtime.Channel.Configuration;
        }

        public Collection<TenderType> GetTenderTypes()
        {
            return new Collection<TenderType>(this.Runtime.Channel.TenderTypes.ToList());
        }

        public Collection<CountryRegionInfo> GetCountryRegionInfo()
        {
            return new Collection<CountryRegionInfo>(this.Runtime.Channel.Countries.ToList());
        }

        public Collection<StateProvinceInfo> GetStateProvinceInfo(string countryCode)
        {
            return new Collection<StateProvinceInfo>(this.Runtime.Channel.States.Where(s => string.Equals(s.CountryCode, countryCode, StringComparison.OrdinalIgnoreCase)).ToList());
        }
    }

    public class StoreProductAvailabilityController : ControllerBase
    {
        /// <summary>The stores within the distance (kilometres) of the point, nearest first.</summary>
        public Collection<StoreProductAvailability> GetNearbyStores(decimal latitude, decimal longitude, int distance)
        {
            return new Collection<StoreProductAvailability>(this.Stores(latitude, longitude).Where(s => s.Distance <= distance).ToList());
        }

        /// <summary>Every store, nearest first, with its stock of the items.</summary>
        public Collection<StoreProductAvailability> GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items)
        {
            var products = items.Select(i => this.Runtime.FindProduct(i.ProductId)).ToList();
            var stores = this.Stores(latitude, longitude).ToList();
            foreach (var store in stores)
            {
                store.ProductAvailabilities = new Collection<StoreProductAvailabilityItem>(products.Select(p => new StoreProductAvailabilityItem
                {
                    ProductId = p.RecordId,
                    ItemId = p.RecordId.ToString(CultureInfo.InvariantCulture),
                    InventoryLocationId = store.StoreId,
                    AvailableQuantity = store.Stock.ContainsKey(p.RecordId) ? store.Stock[p.RecordId] : 0m
                }).ToList());
            }

            return new Collection<StoreProductAvailability>(stores);
        }

        /// <summary>Each listing's stock over all stores.</summary>
        public Collection<ListingAvailableQuantity> GetListingAvailableQuantities(IEnumerable<long> listingIds)
        {
            return new Collection<ListingAvailableQuantity>(listingIds.Select(id => new ListingAvailableQuantity
            {
                ListingId = this.Runtime.FindProduct(id).RecordId,
                AvailableQuantity = this.Runtime.Seed.Stores.Sum(s => s.Stock.ContainsKey(id) ? s.Stock[id] : 0m)
            }).ToList());
        }

        private IEnumerable<StoreProductAvailability> Stores(decimal latitude, decimal longitude)
        {
            return this.Runtime.Seed.Stores.Select(s =>
            {
                var store = CommerceRuntime.Copy<StoreProductAvailability>(s);
                store.Distance = Math.Round((decimal)Kilometres((double)latitude, (double)longitude, (double)s.Latitude, (double)s.Longitude), 2);
                return store;
            }).OrderBy(s => s.Distance);
        }

        /// <summary>Great-circle distance between two points.</summary>
        private static double Kilometres(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            const double Radians = Math.PI / 180;
            var a = Math.Pow(Math.Sin((latitude2 - latitude1) * Radians / 2), 2)
                + (Math.Cos(latitude1 * Radians) * Math.Cos(latitude2 * Radians) * Math.Pow(Math.Sin((longitude2 - longitude1) * Radians / 2), 2));
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
