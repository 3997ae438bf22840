/*
 * Converts one dynamically typed cart line into a CommerceCartLine entity. Translate first runs
 * the base translation, then fills quantity, line and tax totals parsed from currency-formatted
 * strings, and a product that comes either from a catalog lookup keyed by the JSON in
 * ProductDetails or from the line's own fields. It then adds price, color, item id, shipping and
 * offer data. GetTranslateDestination creates the CartLine entity through the entity factory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using CommerceServer.Core.Catalog;

using Newtonsoft.Json;

using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Prices;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
  public class TranslateShoppingCartItemToEntity : TranslateDynamicsToEntity<TranslateShoppingCartItemToEntityRequest, TranslateShoppingCartItemToEntityResult, CommerceCartLine>
  {
    public TranslateShoppingCartItemToEntity(IEntityFactory entityFactory)
      : base(entityFactory)
    {
    }

    protected override void Translate(TranslateShoppingCartItemToEntityRequest request, dynamic source, CommerceCartLine destination)
    {
      // Casting source to object makes this call bind at compile time instead of being dispatched
      // dynamically.
      base.Translate(request, (object)source, destination);

      // LineDetails
      destination.ExternalCartLineId = source.LineId;
      // A negative or too-large quantity makes Convert.ToUInt32 throw an OverflowException rather
      // than clamp.
      destination.Quantity = Convert.ToUInt32(source.Quantity, CultureInfo.InvariantCulture);
      destination.AllowBackordersAndPreorders = false;

      // Line total
      var total = EntityFactory.Create<CommerceTotal>("Total");
      total.LineItemDiscountAmount = source.DiscountAmount;
      // A null or empty net amount becomes 0; otherwise the currency symbol is removed and the
      // rest is parsed with invariant culture, so a comma decimal separator would not parse as
      // intended.
      total.Amount = string.IsNullOrEmpty(source.NetAmountWithCurrency) ? 0m : Convert.ToDecimal(this.RemoveCurrencySymbol(source.NetAmountWithCurrency), CultureInfo.InvariantCulture);
      // The currency code always comes from DefaultCurrency, never from the amount string.
      total.CurrencyCode = this.DefaultCurrency;

      var taxTotal = EntityFactory.Create<TaxTotal>("TaxTotal");
      taxTotal.Amount = string.IsNullOrEmpty(source.TaxAmountWithCurrency) ? 0m : Convert.ToDecimal(this.RemoveCurrencySymbol(source.TaxAmountWithCurrency), CultureInfo.InvariantCulture);
      total.TaxTotal = taxTotal;

      destination.Total = total;

      // Product
      var product = EntityFactory.Create<CommerceCartProduct>("CartProduct");
      if (!string.IsNullOrEmpty(source.ProductDetails))
      {
        Dictionary<string, object> productDetails = JsonConvert.DeserializeObject<Dictionary<string, object>>(source.ProductDetails);

        // Missing keys leave the out variables null, and the as string casts below also turn
        // non-string JSON values into null.
        productDetails.TryGetValue("SC_ProductId", out var productIdObj);
        productDetails.TryGetValue("SC_VariantId", out var variantIdObj);
        productDetails.TryGetValue("SC_ProductCatalog", out var productCatalogObj);
        productDetails.TryGetValue("SC_ProductCategory", out var productCategoryObj);
        var catalogProduct = GetProduct(productCatalogObj as string, productIdObj as string);
        // When no catalog product is found, the product keeps only what the factory gave it, with
        // no id or name from the JSON.
        if (catalogProduct != null)
        {
          var variantIdStr = variantIdObj as string;
          product.ProductCatalog = productCatalogObj as string;
          product.ProductCategory = productCategoryObj as string;
          product.ProductId = productIdObj as string;
          product.ProductVariantId = variantIdStr;
          product.DisplayName = catalogProduct.DisplayName;
          product.ProductName = catalogProduct.DisplayName;
          product.Description = catalogProduct["Description"] as string;
          destination.SetPropertyValue("_product_Images", catalogProduct["Images"]);
          // set color for products with variants
          if (!string.IsNullOrEmpty(variantIdStr))
          {
            var productFamily = catalogProduct as ProductFamily;
            if (productFamily != null && productFamily.Variants.Count > 0)
            {
              // The first variant whose id matches case-insensitively supplies the color.
              var variant = productFamily.Variants.FirstOrDefault(v => v.VariantId.Equals(variantIdStr, StringComparison.OrdinalIgnoreCase));
              if (variant != null)
                product.SetPropertyValue("Color", variant["ProductColor"] as string);
            }
          }
        }
      }
      else
      {
        // Without ProductDetails, the product id and both text fields come directly from the
        // source line.
        product.ProductId = source.ProductId.ToString(CultureInfo.InvariantCulture);
        product.Description = source.Description;
        product.DisplayName = source.Description;
      }

      var price = this.EntityFactory.Create<CommercePrice>("Price");
      // ListPrice and Amount are parsed from the same string, so they are always equal here.
      price.ListPrice = string.IsNullOrEmpty(source.PriceWithCurrency) ? 0m : Convert.ToDecimal(this.RemoveCurrencySymbol(source.PriceWithCurrency), CultureInfo.InvariantCulture);
      price.Amount = string.IsNullOrEmpty(source.PriceWithCurrency) ? 0m : Convert.ToDecimal(this.RemoveCurrencySymbol(source.PriceWithCurrency), CultureInfo.InvariantCulture);
      price.CurrencyCode = this.DefaultCurrency;
      product.Price = price;
      destination.Product = product;
      destination.SetPropertyValue("Color", source.Color);
      destination.SetPropertyValue("ItemId", source.ItemId);

      // Shipping data is copied only when both the delivery mode and the address are present; the
      // address id reuses the line id.
      if (source.DeliveryModeId != null && source.ShippingAddress != null)
      {
        destination.SetPropertyValue("ShippingMethodId", source.DeliveryModeId);
        destination.ShippingMethodName = source.DeliveryModeDescription;
        destination.ShippingAddressId = source.LineId;
      }

      // The offer-names property is set only when the source has offer names.
      if (source.OfferNames != null)
      {
        // check if there are offers
        destination.SetPropertyValue("OfferNames", source.OfferNames);
      }
    }

    protected override CommerceCartLine GetTranslateDestination(TranslateShoppingCartItemToEntityRequest request)
    {
      return this.EntityFactory.Create<CommerceCartLine>("CartLine");
    }
  }
}
