/*
 * Fills a dynamic Dynamics cart item from a CommerceCartLine after the base translation runs,
 * sending amounts as invariant-culture strings and choosing a numeric product id.
 */
using System;
using Sitecore.Diagnostics;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using System.Globalization;
using Sitecore.Commerce.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    public class TranslateEntityToShoppingCartItem :
        TranslateEntityToDynamics<TranslateEntityToShoppingCartItemRequest, TranslateEntityToShoppingCartItemResult, CommerceCartLine>
    {
        protected override void Translate(CommerceCartLine source, object destination, TranslateEntityToShoppingCartItemResult result)
        {
            base.Translate(source, destination, result);

            dynamic dest = destination;

            dest.LineId = source.ExternalCartLineId;
            // The cast to int drops any fractional part, so a quantity of 2.7 becomes 2.
            dest.Quantity = (int)source.Quantity;
            // Invariant culture keeps the decimal point fixed, so 12.5 is sent as "12.5" even
            // where the current culture writes "12,5".
            dest.TaxAmountWithCurrency = source.Total.TaxTotal.Amount.ToString(CultureInfo.InvariantCulture);

            // Throws InvalidCastException if the line's product is not a CommerceCartProduct.
            CommerceCartProduct product = (CommerceCartProduct)source.Product;
            // The variant id is used when present, otherwise the product id; either must parse as
            // a base-10 integer, as Convert.ToInt64 throws FormatException for text like "ABC-1"
            // and returns 0 for a null product id.
            dest.ProductId = string.IsNullOrEmpty(product.ProductVariantId)
                                 ? Convert.ToInt64(product.ProductId, CultureInfo.InvariantCulture)
                                 : Convert.ToInt64(product.ProductVariantId, CultureInfo.InvariantCulture);
            dest.PriceWithCurrency = product.Price.Amount.ToString(CultureInfo.InvariantCulture);
        }
    }
}
