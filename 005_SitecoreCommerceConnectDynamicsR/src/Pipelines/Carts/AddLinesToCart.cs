/*
 * Adds catalog products to an existing Dynamics Retail shopping cart as one pipeline step. Process
 * checks the request, resolves the customer account number and turns each requested line into a
 * service Listing through TranslateToListings. It then sends all of them in a single
 * AddItemsExtended call. On success the returned shopping cart becomes the result cart and the
 * response cookies take its cart id. On failure the caller's own cart object is returned with the
 * collected errors attached.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Connect.CommerceServer;
    using Connect.CommerceServer.Orders.Models;
    using Sitecore.Commerce.Data.Carts;
    using Sitecore.Commerce.Entities.Carts;
    using Multishop;
    using Newtonsoft.Json;
    using Sitecore.Commerce.Services.Carts;
    using ShoppingCartService;
    using Utilities;

    public class AddLinesToCart : DynamicsCartProcessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddLinesToCart"/> class.
        /// </summary>
        public AddLinesToCart(IEaPlanProvider engagementPlanProvider, ICartRepository repository)
        {
            // Only the plan provider is asserted; the repository is stored exactly as passed in.
            Sitecore.Diagnostics.Assert.ArgumentNotNull(engagementPlanProvider, "eaPlanProvider");
            this.EaPlanProvider = engagementPlanProvider;
            this.CartRepository = repository;
        }

        /// <summary>
        /// Gets or sets the EA plan provider.
        /// </summary>
        /// <value>The EA plan provider.</value>
        protected IEaPlanProvider EaPlanProvider { get; set; }

        /// <summary>
        /// Gets or sets the cart repository.
        /// </summary>
        /// <value>The cart repository.</value>
        protected ICartRepository CartRepository { get; set; }

        /// <summary>
        /// Processes the specified message.
        /// </summary>
        /// <param name="args">The message.</param>
        public override void Process(Commerce.Pipelines.ServicePipelineArgs args)
        {
            AddCartLinesRequest request;
            CartResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Sitecore.Diagnostics.Assert.IsNotNull(request.Cart, "request.Cart");
                Sitecore.Diagnostics.Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Sitecore.Diagnostics.Assert.IsNotNull(request.Lines, "request.Lines");

                // The service call is made with this account number, while the translation step
                // below still receives the original Sitecore UserId.
                var userId = this.GetCustomerAccountNumber(request.Cart.UserId);

                var id = request.Cart.ExternalId;
                // Lines whose product is not found in the catalog are dropped here, so the array
                // sent to the service can be shorter than request.Lines, or even empty.
                var lines = this.TranslateToListings(request.Lines);

                using (var client = this.GetClient())
                {
                    var response = client.AddItemsExtended(id, userId, lines.ToArray(), ShoppingCartDataLevel.All);
                    // HandleResponseErrors decides success from the response errors and records
                    // them in result.SystemMessages, which the failure branch reads.
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        var requestCart = request.Cart;
                        result.Cart = (Cart)this.TranslateShoppingCartToEntity(response.ShoppingCart, result, requestCart.UserId, requestCart.ShopName, requestCart.CustomerId);
                        // The first argument is true for guests, so an anonymous shopper's cookies
                        // are replaced with the cart id the service returned.
                        Utilities.CookieManager.SetResponseCookies(!Sitecore.Security.Accounts.User.Current.IsAuthenticated, response.ShoppingCart.CartId, userId);
                    }
                    else
                    {
                        var cart = request.Cart;
                        // This sets the property on the request's own Cart instance, so the caller
                        // sees "_Basket_Errors" on the object it passed in.
                        cart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
                        result.Cart = cart;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Only these three exception types are turned into a failed result; any other
                // exception leaves Process before base.Process runs.
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (CommerceContextItemNotFoundException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (global::CommerceServer.Core.EntityDoesNotExistException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            base.Process(args);
        }

        /// <summary>
        /// Gets the serializable cart data.
        /// </summary>
        /// <param name="cart">The cart.</param>
        /// <returns>New <see cref="Cart" /> instance.</returns>
        protected virtual Cart GetSerializableCartData(Cart cart)
        {
            // Returns a new Cart that carries only ExternalId, ShopName and UserId, with every
            // other member left at its default.
            return new Cart
            {
                ExternalId = cart.ExternalId,
                ShopName = cart.ShopName,
                UserId = cart.UserId
            };
        }

        /// <summary>
        /// Translates cart lines to listings.
        /// </summary>
        /// <param name="lines">The cart lines.</param>
        /// <returns>The listings.</returns>
        protected virtual IEnumerable<Listing> TranslateToListings(IEnumerable<CartLine> lines)
        {
            var listings = new List<Listing>();
            foreach (var line in lines)
            {
                // Each line must be a CommerceCartLine whose Product is a CommerceCartProduct,
                // otherwise the cast throws InvalidCastException, which Process does not catch.
                var commerceLine = (CommerceCartLine)line;
                var product = (CommerceCartProduct)commerceLine.Product;
                var catalogProduct = this.GetProduct(product.ProductCatalog, product.ProductId);
                // A missing catalog product skips the line silently, with no message added to the
                // result.
                if (catalogProduct != null)
                {
                    var productUrl = line.Properties["ProductUrl"] as string;
                    var imageUrl = line.Properties["ImageUrl"] as string;
                    // This JSON becomes the listing's ProductDetails, and
                    // LoadCart.HandleInvalidCartItems removes any stored line whose ProductDetails
                    // is empty. The "as string" casts give null when a URL property holds a
                    // non-string value.
                    var serializeObject = JsonConvert.SerializeObject(
                        new Dictionary<string, object>
                        {
                             { "Name", catalogProduct.DisplayName },
                             { "ProductNumber", product.ProductId },
                             { "ProductUrl", productUrl },
                            { "ImageUrl", imageUrl },
                             { "SKU", product.ProductVariantId },
                             { "SC_ProductId", product.ProductId },
                             { "SC_VariantId", product.ProductVariantId },
                             { "SC_ProductCatalog", product.ProductCatalog },
                             { "SC_ProductCategory", product.ProductCategory },
                        });
                    // ListingId prefers the variant: if ProductId is "1001" and ProductVariantId
                    // is "2005", the listing id is 2005, and with an empty variant it is 1001. A
                    // non-numeric id throws FormatException, which Process does not catch.
                    var listing = new Listing()
                    {
                        // If an item is a variant, this should be the variant it's adding, not the master product
                        ListingId = string.IsNullOrEmpty(product.ProductVariantId) ? Convert.ToInt64(product.ProductId, CultureInfo.InvariantCulture) : Convert.ToInt64(product.ProductVariantId, CultureInfo.InvariantCulture),
                        Quantity = (int)commerceLine.Quantity,
                        ProductDetails = serializeObject
                    };

                    if (line.Properties != null && line.Properties["GiftCardAmount"] != null)
                    {
                        // Invariant culture makes a value such as "25.50" parse as 25.50 whatever
                        // the server culture is.
                        listing.GiftCardAmount = Convert.ToDecimal(line.Properties["GiftCardAmount"], CultureInfo.InvariantCulture);
                    }

                    listings.Add(listing);
                }
            }

            // Listings keep the order of the input lines, minus the skipped ones.
            return listings;
        }
    }
}
