namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Commerce.Runtime.Client;

    /// <summary>
    /// Contains methods that map instances of Microsoft.Dynamics.Commerce.Runtime.DataModel namespace classes
    /// to view model classes Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Transaction classes.
    /// </summary>
    public class ExtendedShoppingCartMapper
    {
        /// <summary>
        /// Stores the Configuration instance that is required by the CRT
        /// </summary>
        private readonly IConfiguration _configurationValue;

        /// <summary>
        /// Initializes a new instance of the ExtendedShoppingCartMapper class.
        /// </summary>
        /// <param name="configuration">Configuration instance that is required by the CRT.</param>
        public ExtendedShoppingCartMapper(IConfiguration configuration)
        {
            _configurationValue = configuration;
            // The gift card item ID is read once from the channel configuration when the mapper is
            // built, so a mapper kept alive will not see later channel configuration changes.
            ChannelManager channelManager = ChannelManager.Create(CrtUtilities.GetCommerceRuntime());
            GiftCardItemId = channelManager.GetChannelConfiguration().GiftCardItemId;
        }

        /// <summary>
        /// Gets or sets the Gift Card Item ID.
        /// </summary>
        public string GiftCardItemId { get; set; }

        /// <summary>
        /// Returns instance of Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.ShoppingCart type, built
        /// from properties of Microsoft.Dynamics.Commerce.Runtime.DataModel.Cart ones at the specified data level.
        /// </summary>
        /// <param name="shoppingCart">Shopping cart (cart of any type) instance to be converted.</param>
        /// <param name="dataLevel">Desired data completeness level of the shopping cart.</param>
        /// <param name="productValidator">Product serial id validator.</param>
        /// <param name="searchEngine">Search engine instance.</param>
        /// <returns>Shopping cart containing properties of the input shopping cart object.</returns>
        public ShoppingCart ConvertToViewModel(Cart shoppingCart, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (shoppingCart == null)
            {
                return null;
            }

            // The customer lookup result is discarded; the call is made only for its side effect
            // of loading the customer into the commerce runtime context so that pricing applies to
            // that customer.
            if (!string.IsNullOrWhiteSpace(shoppingCart.CustomerId))
            {
                //// Get the customer to load the customer info into CRT context for pricing
                CustomerManager.Create(CrtUtilities.GetCommerceRuntime()).GetCustomer(shoppingCart.CustomerId);
            }

            // The total amount is mapped at every data level, including Minimal; a cart with no
            // modified time gets the current UTC time, so the same cart can report different dates
            // on separate calls.
            ShoppingCart result = new ShoppingCart
                                      {
                                          CartId = shoppingCart.Id,
                                          TotalAmount = shoppingCart.TotalAmount,
                                          TotalAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TotalAmount, this._configurationValue.GetCurrentCulture()),
                                          LastModifiedDate = shoppingCart.ModifiedDateTime != null ? shoppingCart.ModifiedDateTime.Value.DateTime : DateTime.UtcNow,
                                      };

            // Everything in this block is skipped at Minimal; this relies on the data level enum
            // ordering Minimal below the richer levels.
            if (dataLevel > ShoppingCartDataLevel.Minimal)
            {
                result.DiscountAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.DiscountAmount, this._configurationValue.GetCurrentCulture());
                result.DiscountAmount = shoppingCart.DiscountAmount;
                result.ChargeAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.ChargeAmount, this._configurationValue.GetCurrentCulture());
                result.SubtotalWithCurrency = Utilities.ToCurrencyString(shoppingCart.SubtotalAmount, this._configurationValue.GetCurrentCulture());
                result.DeliveryModeId = shoppingCart.DeliveryMode;
                result.ShippingAddress = ExtendedAddressMapper.ConvertToViewModel(shoppingCart.ShippingAddress);
                result.CartType = shoppingCart.CartType;
                result.Name = shoppingCart.Name;
                result.LoyaltyCardId = shoppingCart.LoyaltyCardId;
                result.TaxAmountWithCurrency = Utilities.ToCurrencyString(shoppingCart.TaxAmount, this._configurationValue.GetCurrentCulture());

                // A null discount code list leaves the view model's list empty instead of failing.
                if (shoppingCart.DiscountCodes != null)
                {
                    foreach (string discountCode in shoppingCart.DiscountCodes)
                    {
                        result.DiscountCodes.Add(discountCode);
                    }
                }
            }

            // Promotion lines are copied only at Extended and, unlike discount codes, are not
            // checked for null first.
            if (dataLevel == ShoppingCartDataLevel.Extended)
            {
                foreach (string promotionLine in shoppingCart.PromotionLines)
                {
                    result.PromotionLines.Add(promotionLine);
                }
            }

            // Cart lines are mapped at every data level; a null line collection yields null here,
            // and the cart then has no items.
            Collection<TransactionItem> cartLines = this.ConvertToViewModel(shoppingCart.CartLines, dataLevel, productValidator, searchEngine);
            if (cartLines != null)
            {
                foreach (TransactionItem item in cartLines)
                {
                    result.Items.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns collection of instances of Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.TransactionItem type, built
        /// from properties of Microsoft.Dynamics.Commerce.Runtime.DataModel.CartLine ones at the specified data level.
        /// </summary>
        /// <param name="cartLines">Collection of cart lines to be converted.</param>
        /// <param name="dataLevel">Desired data completeness level of every cart line.</param>
        /// <param name="productValidator">Product serial id validator.</param>
        /// <param name="searchEngine">Search engine instance to look for image link and product category path.</param>
        /// <returns>Collection of 
        /// <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.TransactionItem"/>.
        /// </returns>
        public Collection<TransactionItem> ConvertToViewModel(IEnumerable<CartLine> cartLines, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            // Null input gives null rather than an empty collection, which callers such as the
            // cart mapper check for.
            if (cartLines == null)
            {
                return null;
            }

            Collection<TransactionItem> result = new Collection<TransactionItem>();

            // Image and path properties for all lines are fetched in one call to the search
            // engine, instead of one lookup per line.
            IDictionary<long, IDictionary<string, object>> realTimeProperties =
                searchEngine.GetListingsProperties(
                    false,
                    cartLines.Select(cl => cl.ProductId),
                    new[]
                    {
                        searchEngine.ImageSearchPropertyName,
                        searchEngine.PathSearchPropertyName
                    });

            foreach (var cartLine in cartLines)
            {
                IDictionary<string, object> properties;
                // A product missing from the lookup leaves properties null, and the line then
                // keeps its default empty image and inactive link.
                realTimeProperties.TryGetValue(cartLine.ProductId, out properties);
                // Lines with the same product ID share the same properties dictionary; output
                // order follows the input line order.
                result.Add(this.ConvertToViewModel(cartLine, dataLevel, properties, productValidator, searchEngine));
            }

            return result;
        }

        /// <summary>
        /// Returns instance of Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.TransactionItem type, built
        /// from properties of Microsoft.Dynamics.Commerce.Runtime.DataModel.CartLine ones at the specified data level.
        /// </summary>
        /// <param name="cartLine">Cart line instance to be converted.</param>
        /// <param name="dataLevel">Desired data completeness level of the cart line.</param>
        /// <param name="properties">Properties of product listing.</param>
        /// <param name="productValidator">Validator of product serial ids.</param>
        /// <param name="searchEngine">Search engine instance.</param>
        /// <returns>Cart line object containing properties of the input cart line object.</returns>
        public TransactionItem ConvertToViewModel(CartLine cartLine, ShoppingCartDataLevel dataLevel, IDictionary<string, object> properties, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            if (cartLine == null)
            {
                return null;
            }

            // Quantity is cast to int, so a fractional quantity such as 2.5 becomes 2. The net
            // amount is the total minus exclusive tax, for example 110 - 10 gives 100 formatted in
            // the current culture.
            TransactionItem item = new TransactionItem
                                       {
                                           LineId = cartLine.LineId,
                                           ItemId = cartLine.LineData.ItemId,
                                           VariantInventoryDimensionId = cartLine.LineData.InventoryDimensionId,
                                           ProductId = cartLine.LineData.ProductId,
                                           ProductDetails = (string)cartLine.LineData["ProductDetails"],
                                           Quantity = (int)cartLine.LineData.Quantity,
                                           NetAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TotalAmount - cartLine.LineData.TaxAmountExclusive, this._configurationValue.GetCurrentCulture()),
                                           Comment = cartLine.Comment,
                                           Image = new ImageInfo(),
                                           ProductUrl = Utilities.InactiveLinkUrl
                                       };

            // The image and URL defaults set above remain unless the search engine returned a
            // value for each property name.
            if (properties != null)
            {
                object value;
                // The casts assume the search engine stores an ImageInfo under the image property
                // and a string under the path property; any other type throws
                // InvalidCastException.
                if (properties.TryGetValue(searchEngine.ImageSearchPropertyName, out value))
                {
                    item.Image = (ImageInfo)value;
                }

                if (properties.TryGetValue(searchEngine.PathSearchPropertyName, out value))
                {
                    item.ProductUrl = (string)value;
                }
            }

            if (dataLevel > ShoppingCartDataLevel.Minimal)
            {
                item.TaxAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.TaxAmount, this._configurationValue.GetCurrentCulture());
                item.DiscountAmountWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.DiscountAmount, this._configurationValue.GetCurrentCulture());
                item.DiscountAmount = cartLine.LineData.DiscountAmount;
                // Offer names of all discount lines are joined with commas, for example
                // "Summer,Bundle"; a line with no discounts gives an empty string.
                item.OfferNames = string.Join(",", cartLine.LineData.DiscountLines.Select(dl => dl.OfferName));
                item.PriceWithCurrency = Utilities.ToCurrencyString(cartLine.LineData.Price, this._configurationValue.GetCurrentCulture());
                item.DeliveryModeId = cartLine.LineData.DeliveryMode;
                item.ElectronicDeliveryEmail = cartLine.LineData.ElectronicDeliveryEmail;
                item.ShippingAddress = ExtendedAddressMapper.ConvertToViewModel(cartLine.LineData.ShippingAddress);
            }

            if (dataLevel == ShoppingCartDataLevel.Extended)
            {
                foreach (string promotionLine in cartLine.PromotionLines)
                {
                    item.PromotionLines.Add(promotionLine);
                }
            }

            // Validation runs after mapping, at every data level, against the product details read
            // from the line data.
            productValidator.ValidateProductDetails(item.ProductDetails);

            return item;
        }

        /// <summary>
        /// Returns collection of listing identifications in the specified shopping cart.
        /// </summary>
        /// <param name="shoppingCart">Shopping cart containing list of products in it.</param>
        /// <returns>A <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Listing"/> collection containing listing id, 
        /// product details on every element of the collection.</returns>
        public ICollection<Listing> GetListingsFromCart(Cart shoppingCart)
        {
            // Unlike the view model conversions, a null cart here throws instead of returning
            // null.
            if (shoppingCart == null) 
            {
                throw new ArgumentNullException("shoppingCart");
            }

            ICollection<Listing> result = new Collection<Listing>();
            foreach (CartLine cartLine in shoppingCart.CartLines)
            {
                Listing listing = new Listing()
                {
                    ListingId = cartLine.ProductId,
                    ProductDetails = (string)cartLine.LineData["ProductDetails"],
                    Quantity = (int)cartLine.Quantity,
                    Comment = cartLine.Comment,
                };

                // Only gift card lines carry an amount, taken from the line price as the card's
                // value.
                if (cartLine.IsGiftCardLine)
                {
                    listing.GiftCardAmount = cartLine.Price;
                }

                result.Add(listing);
            }

            return result;
        }
    }
}
