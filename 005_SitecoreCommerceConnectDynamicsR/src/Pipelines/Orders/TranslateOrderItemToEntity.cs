/*
 * Turns one dynamically typed order line from Dynamics into a CommerceCartLine holding the
 * quantity, the line total with discount and tax, a product with its price, and delivery details.
 * Money strings are parsed after RemoveCurrencySymbol, and an empty string becomes zero. Product
 * details come from the Sitecore catalog when a search by ProductId finds an item, and from the
 * order line itself when it doesn't. The shipping address, when there is one, is turned into an
 * entity by the "translate.addressToEntity" pipeline. All entities are created through the
 * injected entity factory.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Commerce.Pipelines;
using Sitecore.Data.Items;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    /// <summary>
    /// The generic arguments tie this translator to its request and result types and make
    /// CommerceCartLine the destination that Translate fills.
    /// </summary>
    public class TranslateOrderItemToEntity : TranslateDynamicsToEntity<TranslateOrderItemToEntityRequest, TranslateOrderItemToEntityResult, CommerceCartLine>
    {
        public TranslateOrderItemToEntity(IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }

        /// <summary>
        /// Translates the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        protected override void Translate(TranslateOrderItemToEntityRequest request, object source, CommerceCartLine destination)
        {
            // The base translation runs first, so any value it sets on these fields is overwritten
            // below.
            base.Translate(request, source, destination);

            // Members are bound at runtime, so a source without a property named below throws a
            // RuntimeBinderException here rather than failing to compile.
            dynamic axOrderLineExtendEntity = source;
            destination.ExternalCartLineId = axOrderLineExtendEntity.ItemId;
            // A negative quantity throws OverflowException. If the value is a decimal, Convert
            // rounds to the nearest even number, so 2.5 becomes 2.
            destination.Quantity = Convert.ToUInt32(axOrderLineExtendEntity.Quantity, CultureInfo.InvariantCulture);
            destination.AllowBackordersAndPreorders = false;

            var total = EntityFactory.Create<CommerceTotal>("Total");
            // Like the discount, tax and price parses, this conversion uses the invariant
            // culture, so a value such as "1,234.50" parses the same regardless of the
            // server's locale.
            total.Amount = string.IsNullOrEmpty(axOrderLineExtendEntity.NetAmountWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(axOrderLineExtendEntity.NetAmountWithCurrency), CultureInfo.InvariantCulture);
            total.CurrencyCode = DefaultCurrency;

            total.LineItemDiscountAmount = string.IsNullOrEmpty(axOrderLineExtendEntity.DiscountAmountWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(axOrderLineExtendEntity.DiscountAmountWithCurrency), CultureInfo.InvariantCulture);

            var taxTotal = EntityFactory.Create<TaxTotal>("TaxTotal");
            taxTotal.Amount = string.IsNullOrEmpty(axOrderLineExtendEntity.TaxAmountWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(axOrderLineExtendEntity.TaxAmountWithCurrency), CultureInfo.InvariantCulture);
            total.TaxTotal = taxTotal;

            destination.Total = total;

            List<Item> results;
            // Both the item found and the out list are used: the item fills the base product, and
            // the list is searched again below for a matching variant.
            var searchProductEntities = PipelineUtility.SearchProductById(Convert.ToString(axOrderLineExtendEntity.ProductId, CultureInfo.InvariantCulture), Catalogs, new CommerceSearchOptions(1, 0), out results);
            var cartProduct = EntityFactory.Create<CommerceCartProduct>("CartProduct");
            // Stock status is set to InStock whether or not the search finds a product.
            cartProduct.StockStatus = StockStatus.InStock;

            if (searchProductEntities != null)
            {
                //Get the fields from the product we need to construct the cart product on the line
                cartProduct.SitecoreProductItemId = searchProductEntities.ID;
                cartProduct.ProductId = searchProductEntities.Name;
                cartProduct.ProductCatalog = searchProductEntities["CatalogName"];
                cartProduct.Description = searchProductEntities["Description"];
                cartProduct.DisplayName = searchProductEntities.DisplayName;
                cartProduct.ProductName = searchProductEntities.DisplayName;

                // If the line's ProductId differs from the found item's name, the line is treated
                // as a variant. For example, ProductId "1234-R" with a found item named "1234"
                // records "1234-R" as the variant ID.
                if (Convert.ToString(axOrderLineExtendEntity.ProductId, CultureInfo.InvariantCulture) != searchProductEntities.Name)
                {
                    cartProduct.ProductVariantId = Convert.ToString(axOrderLineExtendEntity.ProductId, CultureInfo.InvariantCulture);
                    var searchResult = results.Find(v => v.Name == cartProduct.ProductVariantId);
                    if (searchResult != null)
                    {
                        // A missing or empty variant field is stored as an empty string rather
                        // than null.
                        cartProduct.SetPropertyValue("Color", string.IsNullOrEmpty(searchResult["ProductColor"]) ? string.Empty : searchResult["ProductColor"]);
                        cartProduct.SetPropertyValue("Size", string.IsNullOrEmpty(searchResult["ProductSize"]) ? string.Empty : searchResult["ProductSize"]);
                        cartProduct.SetPropertyValue("Style", string.IsNullOrEmpty(searchResult["Style"]) ? string.Empty : searchResult["Style"]);
                    }
                }

                // Images are stored on the cart line itself, not on the product.
                destination.SetPropertyValue("Images", searchProductEntities.Fields["Images"].Value);
            }
            else
            {
                //Get the related values directly from the dynamics entity
                cartProduct.Description = axOrderLineExtendEntity.Description;
                cartProduct.DisplayName = axOrderLineExtendEntity.ProductName;
                cartProduct.SetPropertyValue("Color", (axOrderLineExtendEntity.Color));
            }

            var price = EntityFactory.Create<CommercePrice>("Price");
            price.ListPrice = string.IsNullOrEmpty(axOrderLineExtendEntity.PriceWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(axOrderLineExtendEntity.PriceWithCurrency), CultureInfo.InvariantCulture);
            // ListPrice and Amount are parsed from the same field, so the two values are always
            // equal.
            price.Amount = string.IsNullOrEmpty(axOrderLineExtendEntity.PriceWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(axOrderLineExtendEntity.PriceWithCurrency), CultureInfo.InvariantCulture);
            price.CurrencyCode = DefaultCurrency;
            cartProduct.Price = price;

            destination.Product = cartProduct;

            //additional line properties
            destination.ShippingMethodName = axOrderLineExtendEntity.DeliveryModeDescription;
            // Only set email for email-only deliveries
            if (axOrderLineExtendEntity.DeliveryModeId != null && axOrderLineExtendEntity.DeliveryModeId.Equals("12", StringComparison.Ordinal))
            {
                destination.Properties["ElectronicDeliveryEmail"] = axOrderLineExtendEntity.ElectronicDeliveryEmail;
            }

            // Returning here leaves ShippingAddressId, the ShippingAddress property and OfferNames
            // unset whenever the line has no shipping address.
            if (axOrderLineExtendEntity.ShippingAddress == null)
            {
                return;
            }

            destination.ShippingAddressId = axOrderLineExtendEntity.ShippingAddress.RecordId.ToString();
            var addressRequest = new TranslateAddressToEntityRequest
            {
                TranslateSource = axOrderLineExtendEntity.ShippingAddress,
            };

            // The translated address is stored in the Properties bag, not in a typed field.
            var response = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", addressRequest);
            destination.Properties["ShippingAddress"] = response.TranslatedEntity;

            if (axOrderLineExtendEntity.OfferNames != null)
            {
                // SetPropertyValue is skipped when OfferNames is null, so the property stays
                // absent rather than being set to null.
                destination.SetPropertyValue("OfferNames", axOrderLineExtendEntity.OfferNames);
            }
        }

        /// <summary>
        /// Gets the translate destination.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The translate destination.</returns>
        protected override CommerceCartLine GetTranslateDestination(TranslateOrderItemToEntityRequest request)
        {
            // Returns a new cart line created through the factory under the name "CartLine", with
            // none of its values set.
            return EntityFactory.Create<CommerceCartLine>("CartLine");
        }
    }
}
