/*
 * Builds a wish-list line entity from a dynamic back-end line. After the base translation, it
 * copies the line id and quantity and looks the product up in the configured catalogs. It then
 * fills a cart product, a price and a total. A catalog adjusted price, when present, replaces the
 * back-end price as the line's amount, while the list price always comes from the back-end price
 * string. All entities here are created through the injected factory by name.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
    using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.WishLists;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;

    public class TranslateWishListLineToEntity : TranslateDynamicsToEntity<TranslateWishListLineToEntityRequest, TranslateWishListLineToEntityResult, WishListLine>
    {
        public TranslateWishListLineToEntity(IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode")]
        protected override void Translate(TranslateWishListLineToEntityRequest request, dynamic source, WishListLine destination)
        {
            base.Translate(request, (object)source, destination);

            dynamic dynamicsLine = source;
            // The back-end price string has its currency symbol removed and is parsed invariantly;
            // a null or empty string gives 0 rather than an exception.
            var linePrice = (decimal)(string.IsNullOrEmpty(dynamicsLine.PriceWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsLine.PriceWithCurrency), System.Globalization.CultureInfo.InvariantCulture));

            destination.ExternalId = dynamicsLine.LineId;
            // Convert.ToUInt32 throws on a negative, non-numeric or too-large quantity, so such a
            // line fails translation.
            destination.Quantity = Convert.ToUInt32(dynamicsLine.Quantity, System.Globalization.CultureInfo.InvariantCulture);

            Item item;
            List<Item> productVariants;
            // The back-end product id is stringified invariantly for the lookup; matching variants
            // come back through the out list.
            var result = PipelineUtility.SearchProductById(Convert.ToString(dynamicsLine.ProductId, System.Globalization.CultureInfo.InvariantCulture), this.Catalogs, new CommerceSearchOptions(1, 0), out productVariants);
            var cartProduct = this.EntityFactory.Create<CommerceCartProduct>("CartProduct");
            // When no product is found, the cart product keeps only factory defaults but still
            // receives the price and is attached to the line.
            if (result != null)
            {
                if (!string.IsNullOrEmpty(result["AdjustedPrice"] as string))
                {
                    // Parsed invariantly, like the back-end price, so the catalog's dot separator
                    // reads the same in any server culture.
                    linePrice = Convert.ToDecimal(result["AdjustedPrice"], System.Globalization.CultureInfo.InvariantCulture);
                }

                cartProduct.ProductId = result.Name;
                cartProduct.ProductCatalog = result["CatalogName"];
                cartProduct.DisplayName = result.DisplayName;
                cartProduct.Description = result["Description"];
                cartProduct.SetPropertyValue("_product_Images", result["Images"]);

                // Assume only a parent product was found
                if (Convert.ToString(dynamicsLine.ProductId, System.Globalization.CultureInfo.InvariantCulture) != result.Name)
                {
                    cartProduct.ProductVariantId = Convert.ToString(dynamicsLine.ProductId, System.Globalization.CultureInfo.InvariantCulture);
                    item = productVariants.Find(v => v.Name == cartProduct.ProductVariantId);

                    // Color, size and style are copied only when a variant item with that exact
                    // name is in the returned list.
                    if (item != null)
                    {
                        cartProduct.SetPropertyValue("Color", item["ProductColor"]);
                        cartProduct.SetPropertyValue("Size", item["ProductSize"]);
                        cartProduct.SetPropertyValue("Style", item["Style"]);
                    }
                }
            }

            var price = this.EntityFactory.Create<CommercePrice>("Price");
            // The same back-end string is parsed again, so with a back-end price of 10 and an
            // AdjustedPrice of "8.50", ListPrice is 10 and Amount is 8.50.
            price.ListPrice = string.IsNullOrEmpty(dynamicsLine.PriceWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsLine.PriceWithCurrency), System.Globalization.CultureInfo.InvariantCulture);
            price.Amount = linePrice;

            cartProduct.Price = price;
            destination.Product = cartProduct;
            var total = this.EntityFactory.Create<CommerceTotal>("Total");
            // Continuing that example, a quantity of 3 gives a total of 25.50.
            total.Amount = linePrice * destination.Quantity;
            destination.Total = total;
        }

        protected override WishListLine GetTranslateDestination(TranslateWishListLineToEntityRequest request)
        {
            return this.EntityFactory.Create<WishListLine>("WishListLine");
        }
    }
}
