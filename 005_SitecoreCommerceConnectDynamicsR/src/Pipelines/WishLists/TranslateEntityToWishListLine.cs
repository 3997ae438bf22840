/*
 * Copies a wish-list line's id, quantity, total and product details onto a destination object
 * whose members are bound at run time, after the base translation has run. Numbers are converted
 * or formatted with the invariant culture, and product fields come from the line's product as a
 * CommerceCartProduct and its named property values.
 */
using System;
using System.Globalization;

using Sitecore.Commerce.Entities.WishLists;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
    public class TranslateEntityToWishListLine : TranslateEntityToDynamics<TranslateEntityToWishListLineRequest, TranslateEntityToWishListLineResult, WishListLine>
    {
        /// <summary>
        /// Because destination is cast to dynamic, each member name below is resolved only at run
        /// time, so a name the destination type lacks throws then rather than at compile time.
        /// </summary>
        protected override void Translate(WishListLine source, object destination, TranslateEntityToWishListLineResult result)
        {
            // The base runs first, so any member it sets that is also assigned below ends up with
            // the value from this method.
            base.Translate(source, destination, result);
            ((dynamic)destination).LineId = source.ExternalId;
            ((dynamic)destination).Quantity = Convert.ToUInt64(source.Quantity, CultureInfo.InvariantCulture);
            ((dynamic)destination).TotalWithCurrency = source.Total.Amount.ToString(CultureInfo.InvariantCulture);

            // ProductId prefers the variant id and falls back to the product id when the variant
            // id is null or empty; for example, a variant id of "" and a product id of "42" give
            // 42.
            CommerceCartProduct commerceCartProduct = source.Product as CommerceCartProduct;
            ((dynamic)destination).ProductId = string.IsNullOrEmpty(commerceCartProduct.ProductVariantId) ? Convert.ToInt64(commerceCartProduct.ProductId, CultureInfo.InvariantCulture) : Convert.ToInt64(commerceCartProduct.ProductVariantId, CultureInfo.InvariantCulture);
            ((dynamic)destination).PriceWithCurrency = commerceCartProduct.Price.Amount.ToString(CultureInfo.InvariantCulture);
            ((dynamic)destination).Description = commerceCartProduct.Description;
            ((dynamic)destination).Name = commerceCartProduct.DisplayName;

            ((dynamic)destination).Image = commerceCartProduct.GetPropertyValue("_product_Images") as WishListService.ImageInfo;
            ((dynamic)destination).ProductUrl = commerceCartProduct.GetPropertyValue("ProductUrl") as string;
            ((dynamic)destination).Color = commerceCartProduct.GetPropertyValue("Color") as string;
            ((dynamic)destination).Size = commerceCartProduct.GetPropertyValue("Size") as string;
            ((dynamic)destination).Style = commerceCartProduct.GetPropertyValue("Style") as string;
        }
    }
}
