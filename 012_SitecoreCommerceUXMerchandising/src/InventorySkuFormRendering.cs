/*
 * Builds the dynamic form for viewing or editing an item's inventory SKU. The constructor sets
 * column widths. Only when write parses as a boolean does it initialise the form helper with a
 * fixed list of stock field names and then fill those fields from the item's stock record.
 * LoadProperties resolves the item to a product or variant the same way InventoryHelper does, and
 * copies each stock property whose key equals a field name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Sitecore.Commerce.UX.Merchandising
{
    using CommerceServer.Core.Catalog;
    using Connect.CommerceServer.Inventory;
    using Connect.CommerceServer.Inventory.Models;
    using Mvc;
    using Mvc.Presentation;
    using Services.Inventory;

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sku")]
    public class InventorySkuFormRendering : DynamicFormRendering
    {
        /// <summary>
        /// Template id handed to the form helper together with the field list.
        /// </summary>
        private static string inventorySkuTemplateId = "{A42418BC-E80E-4DF6-BB19-9E60D6A4D346}";
        public InventorySkuFormRendering(string dataSource, string itemId, string write, string totalColumnWidth)
        {
            ParseColumnWidth(totalColumnWidth);

            bool isEditMode;
            // Both true and false pass this check and the raw string is forwarded. Any other value
            // leaves the helper uninitialised and loads nothing.
            if (bool.TryParse(write, out isEditMode))
            {
                string databaseName = Sitecore.Context.ContentDatabase.Name;
                // Field names are pipe-separated and must match stock property keys exactly, since
                // LoadProperties fills fields by name; the language is fixed to en.
                Helper.InitializeHelper("BackorderAvailabilityDate|BackorderLimit|Backorderable|BackorderedQuantity|InventoryCatalogName|ExcessOnHandQuantity|LastRestocked|Memo|OnHandQuantity|PreorderAvailabilityDate|PreorderLimit|Preorderable|PreorderedQuantity|ProductCatalogName|ReorderPoint|Status|StockOutThreshold|TargetQuantity|UnitOfMeasure|SkuId|SkuVariantId|SkuLastModified", string.Empty, write, InventorySkuFormRendering.inventorySkuTemplateId, string.Empty, databaseName, "en", dataSource);
                this.LoadProperties(itemId);
            }
        }

        private void LoadProperties(string itemId)
        {
            // A blank id, a missing item or a missing stock record leaves the fields with the
            // values the helper gave them.
            if (!string.IsNullOrWhiteSpace(itemId))
            {
                var item = Sitecore.Context.ContentDatabase.GetItem(itemId);

                if (item == null)
                {
                    return;
                }

                string variantId = null;
                string productId = null;
                string catalogName = null;

                if (item.TemplateName.EndsWith("Variant", StringComparison.OrdinalIgnoreCase))
                {
                    variantId = item.Name;

                    var product = item.Parent;

                    productId = product.Name;
                    catalogName = product.Fields["catalogName"].Value;
                }
                else
                {
                    productId = item.Name;
                    catalogName = item.Fields["catalogName"].Value;
                }

                var provider = new CommerceInventoryServiceProvider();
                var inventoryProduct = new List<CommerceInventoryProduct>();
                var inventoryProductModel = new CommerceInventoryProduct() { ProductId = productId, CatalogName = catalogName };

                if (!string.IsNullOrWhiteSpace(variantId))
                {
                    inventoryProductModel.VariantId = variantId;
                }

                inventoryProduct.Add(inventoryProductModel);

                var stockInformation = new GetStockInformationRequest(string.Empty, inventoryProduct, Entities.Inventory.StockDetailsLevel.All);
                var result = provider.GetStockInformation(stockInformation);

                // The direct cast throws for a first record of another type, unlike the as-casts
                // in InventoryHelper.
                if (result != null && result.StockInformation != null)
                {
                    var productSku = (CommerceStockInformation)result.StockInformation.FirstOrDefault();

                    if (productSku != null)
                    {
                        // Only fields with a matching property key are set. A null property value
                        // becomes an empty string, and any other value is shown via ToString.
                        foreach (var field in Helper.Fields)
                        {
                            if (productSku.Properties.Keys.Contains(field.Name))
                            {
                                field.Value = productSku.Properties[field.Name] == null
                                                  ? string.Empty
                                                  : productSku.Properties[field.Name].ToString();
                            }
                        }
                    }
                }
            }
        }
    }
}
