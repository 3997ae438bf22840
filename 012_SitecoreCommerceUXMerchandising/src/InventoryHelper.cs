/*
 * Reads and writes Commerce Server stock records (SKUs) for Sitecore catalog items. Every lookup
 * starts from a content-database item. Its name is the product id and its CatalogName field gives
 * the catalog, unless its template name ends with "Variant": then the item name is the variant id
 * and the parent supplies product and catalog. That identity is wrapped in a one-element product
 * list and sent to a newly created inventory provider, asking for all stock details. UpdateSku
 * turns posted "inventory[...]" form fields into typed properties, asks DoesSkuExist which call to
 * make, then updates or creates the SKU and maps failures to validation errors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;

namespace Sitecore.Commerce.UX.Merchandising
{
    using CommerceServer.Core.Catalog;
    using Connect.CommerceServer.Inventory;
    using Connect.CommerceServer.Inventory.Models;
    using Connect.CommerceServer.Inventory.Pipelines;
    using Connect.CommerceServer.Catalog;
    using Connect.CommerceServer;
    using global::Sitecore.Data.Items;
    using Diagnostics;
    using Services;
    using Services.Catalog;
    using Services.Inventory;

    internal static class InventoryHelper
    {
        /// <summary>
        /// Asserts the name is non-empty, then returns the Location of the stock location the
        /// inventory provider reports as associated with that catalog, exactly as the provider sets
        /// it.
        /// </summary>
        internal static CommerceStockLocation GetInventoryCatalogForCatalog(string catalogName)
        {
            Assert.IsNotNullOrEmpty(catalogName, "catalogName");

            // Get the stock location corresponding the catalog
            GetAssociatedStockLocationResult stockLocationResult = new CommerceInventoryServiceProvider().GetAssociatedStockLocation(new GetAssociatedStockLocationRequest(catalogName));

            return stockLocationResult.Location;
        }

        /// <summary>
        /// Only the product form of the lookup is used here: the item name is the product id and no
        /// variant id is sent. A blank ProductId on the first returned record is how a missing SKU
        /// is recognised.
        /// </summary>
        internal static CommerceStockInformation GetStockInformationForProduct(string itemId, bool createSkuIfNotFound)
        {
            var item = Context.ContentDatabase.GetItem(itemId);

            if (item == null)
            {
                return null;
            }

            string productId = item.Name;
            string catalogName = item.Fields["CatalogName"].Value;

            var provider = new CommerceInventoryServiceProvider();
            var inventoryProduct = new List<CommerceInventoryProduct>();
            
            inventoryProduct.Add(new CommerceInventoryProduct 
                                { 
                                    ProductId = productId, 
                                    CatalogName = catalogName 
                                });

            var stockInformation = new GetStockInformationRequest(string.Empty, inventoryProduct, Entities.Inventory.StockDetailsLevel.All);
            // First throws if the provider returns no records, and the as-cast gives null for a
            // record of another type, which then fails at the ProductId check below.
            var stockInformationResult = provider.GetStockInformation(stockInformation).StockInformation.First() as CommerceStockInformation;

            // Create a sku, if it doesn't exist
            if (string.IsNullOrWhiteSpace(stockInformationResult.ProductId))
            {
                // When asked, an Enabled SKU is created for this product and catalog. The method
                // then returns the record from the earlier lookup, which still has a blank
                // ProductId.
                if (createSkuIfNotFound)
                {
                    var stockInformationModel = new CommerceStockInformation
                                                    {
                                                        ProductId = productId,
                                                        ProductCatalogName = catalogName,
                                                        InventoryStatus = StockStatus.Enabled
                                                    };

                    var createStockInformationRequest = new CreateStockInformationRequest(string.Empty, stockInformationModel);
                    provider.CreateStockInformation(createStockInformationRequest);
                }
                else
                {
                    // A sku wasn't found and we weren't asked to create one.
                    return null;
                }
            }

            return stockInformationResult;
        }

        /// <summary>
        /// The item is treated as a variant without checking its template: its name becomes the
        /// variant id, and its parent must be the product carrying the CatalogName field. Returns
        /// null when the item is missing, when the provider returns no records, or when the first
        /// record is not a CommerceStockInformation.
        /// </summary>
        internal static CommerceStockInformation GetStockInformationForVariant(string itemId)
        {
            var item = Context.ContentDatabase.GetItem(itemId);
            if (item == null)
            {
                return null;
            }

            string variantId = item.Name;

            Item productItem = item.Parent;
            string catalogName = productItem.Fields["CatalogName"].Value;
            string productId = productItem.Name;

            var provider = new CommerceInventoryServiceProvider();
            var inventoryProduct = new List<CommerceInventoryProduct>();
            
            inventoryProduct.Add(new CommerceInventoryProduct 
                                { 
                                    ProductId = productId, 
                                    CatalogName = catalogName,
                                    VariantId = variantId
                                });

            var stockInformation = new GetStockInformationRequest(string.Empty, inventoryProduct, Entities.Inventory.StockDetailsLevel.All);
            return provider.GetStockInformation(stockInformation).StockInformation.FirstOrDefault() as CommerceStockInformation;
        }

        /// <summary>
        /// Saves the inventory part of a posted edit form. Returns success at once when no
        /// inventory fields were posted and failed when the item id is unknown. Otherwise it
        /// returns the provider's outcome, with the provider's messages as errors.
        /// </summary>
        internal static UpdateActionResult UpdateSku(FormCollection collection)
        {
            var properties = ExtractInventoryProperties(collection);

            // Nothing to save, so neither the item nor the provider is touched.
            if (properties.Count == 0)
            {
                return new UpdateActionResult { Status = "success" };
            }

            var stockInformationPropertiesDict = ConvertPropertyValueTypes(properties);

            Item item = Context.ContentDatabase.GetItem(collection["itemId"]);
            if (item == null)
            {
                return new UpdateActionResult { Status = "failed" };
            }

            string variantId = string.Empty;
            string productId;
            string catalogName;
            // Same product/variant resolution as the lookups above; for a variant the parent item
            // is expected to exist.
            if (item.TemplateName.EndsWith("Variant", StringComparison.OrdinalIgnoreCase))
            {
                variantId = item.Name;
                productId = item.Parent.Name;
                catalogName = item.Parent.Fields["catalogName"].Value;
            }
            else
            {
                productId = item.Name;
                catalogName = item.Fields["catalogName"].Value;
            }

            StockStatus status;
            // A missing or unrecognised status falls back to Enabled. For example, a form without
            // inventory[InventoryStatus] gives null here, TryParse fails, and the SKU is saved as
            // Enabled. A parsable status is also carried in the converted properties under the
            // same name.
            if (!Enum.TryParse<StockStatus>(collection["inventory[InventoryStatus]"], out status))
            {
                status = StockStatus.Enabled;
            }

            var provider = new CommerceInventoryServiceProvider();
            var commerceStockInfo = new CommerceStockInformation()
                                    {
                                        ProductId = productId,
                                        VariantId = variantId,
                                        ProductCatalogName = catalogName,
                                        InventoryStatus = status
                                    };

            // Every converted form value, including null for blank inputs, is copied onto the
            // record, so the provider receives the full set of posted fields.
            stockInformationPropertiesDict.ForEach(p => commerceStockInfo.Properties.Add(p.Key, p.Value));

            // Existence is checked with a separate stock lookup for the same item id. Posting for
            // an item with no SKU yet therefore creates one with these values instead of updating.
            if (InventoryHelper.DoesSkuExist(collection["itemId"]))
            {
                var updateStockRequest = new UpdateStockInformationRequest(string.Empty, commerceStockInfo);
                var updateStockInformationResult = provider.UpdateStockInformation(updateStockRequest);

                string statusText = updateStockInformationResult.Success ? "success" : "failed";
                UpdateActionResult actionResult = new UpdateActionResult() { Status = statusText };
                // Errors are attached to the variant inventory control when a variant id was
                // resolved, otherwise to the product one.
                string controlId = string.IsNullOrWhiteSpace(variantId) ? "productInventory" : "variantInventory";
                if (!updateStockInformationResult.Success)
                {
                    // Each system message from a failed call becomes one validation error.
                    updateStockInformationResult.SystemMessages.ToList().ForEach(msg => actionResult.Errors.Add(new ValidationError()
                    {
                        ErrorMessage = msg.Message,
                        ControlId = controlId
                    }));
                }
                return actionResult;
            }
            else
            {
                // Mirrors the update branch, but creates the SKU.
                var createStockRequest = new CreateStockInformationRequest(string.Empty, commerceStockInfo);
                var createStockInformationResult = provider.CreateStockInformation(createStockRequest);

                string statusText = createStockInformationResult.Success ? "success" : "failed";
                UpdateActionResult actionResult = new UpdateActionResult() { Status = statusText };
                string controlId = string.IsNullOrWhiteSpace(variantId) ? "productInventory" : "variantInventory";
                if (!createStockInformationResult.Success)
                {
                    createStockInformationResult.SystemMessages.ToList().ForEach(msg => actionResult.Errors.Add(new ValidationError()
                    {
                        ErrorMessage = msg.Message,
                        ControlId = controlId
                    }));
                }
                return actionResult;
            }
        }
        /// <summary>
        /// Collects posted fields whose key starts with inventory, ignoring case, as name/value
        /// pairs in form key order. The name is the key with inventory[ and every ] removed, so
        /// inventory[OnHandQuantity] becomes OnHandQuantity; values stay raw strings.
        /// </summary>
        internal static List<KeyValuePair<string, string>> ExtractInventoryProperties(FormCollection collection)
        {
            Assert.IsNotNull(collection, "collection");

            var properties = new List<KeyValuePair<string, string>>();

            foreach (string key in collection.AllKeys.Where(key => key.StartsWith("inventory", StringComparison.OrdinalIgnoreCase)))
            {
                string propertyName = key.Replace("inventory[", string.Empty).Replace("]", string.Empty);
                properties.Add(new KeyValuePair<string, string>(propertyName, collection[key]));
            }

            return properties;
        }

        /// <summary>
        /// True when at least one inventory-prefixed key was posted.
        /// </summary>
        internal static bool ContainsInventoryProperties(FormCollection collection)
        {
            return ExtractInventoryProperties(collection).Count > 0;
        }

        /// <summary>
        /// Builds a compact yyyyMMddTHHmmss string from the value's own date and time parts, with
        /// no time zone conversion; null gives an empty string.
        /// </summary>
        internal static string FormatSitecoreDateTime(DateTime? dateTime)
        {
            string formattedString = string.Empty;

            if (dateTime != null)
            {
                int year = dateTime.Value.Year;
                int month = dateTime.Value.Month;
                int day = dateTime.Value.Day;

                int hour = dateTime.Value.Hour;
                int minute = dateTime.Value.Minute;
                int second = dateTime.Value.Second;

                string yearString = Convert.ToString(year, CultureInfo.InvariantCulture);
                // Month, day, hour, minute and second are padded to two digits, so month 3 becomes
                // 03 and hour 14 stays 14. The year is not padded, so a year below 1000 yields
                // fewer than four digits.
                string monthString = month >= 10 ? Convert.ToString(month, CultureInfo.InvariantCulture) : "0" + Convert.ToString(month, CultureInfo.InvariantCulture);
                string dayString = day >= 10 ? Convert.ToString(day, CultureInfo.InvariantCulture) : "0" + Convert.ToString(day, CultureInfo.InvariantCulture);

                string hourString = hour >= 10 ? Convert.ToString(hour, CultureInfo.InvariantCulture) : "0" + Convert.ToString(hour, CultureInfo.InvariantCulture);
                string minuteString = minute >= 10 ? Convert.ToString(minute, CultureInfo.InvariantCulture) : "0" + Convert.ToString(minute, CultureInfo.InvariantCulture);
                string secondString = second >= 10 ? Convert.ToString(second, CultureInfo.InvariantCulture) : "0" + Convert.ToString(second, CultureInfo.InvariantCulture);

                formattedString = yearString + monthString + dayString + "T" + hourString + minuteString + secondString;
            }

            return formattedString;
        }

        /// <summary>
        /// Turns raw form strings into typed property values. A null or empty list returns an empty
        /// list without loading the converter.
        /// </summary>
        private static List<KeyValuePair<string, object>> ConvertPropertyValueTypes(List<KeyValuePair<string, string>> properties)
        {
            var convertedProperties = new List<KeyValuePair<string, object>>();

            if (properties != null && properties.Count > 0)
            {
                // The converter is resolved through the commerce type loader and is given the
                // property name along with each value.
                IToCommercePropertyValue commercePropertyByType = CommerceTypeLoader.CreateInstance<IToCommercePropertyValue>();

                foreach (var property in properties)
                {
                    // InventoryStatus is parsed to the enum directly. A value that does not parse
                    // is dropped rather than passed to the converter.
                    if (property.Key == "InventoryStatus")
                    {
                        StockStatus status;
                        if (Enum.TryParse<StockStatus>(property.Value, out status))
                        {
                            convertedProperties.Add(new KeyValuePair<string, object>("InventoryStatus", status));
                        }

                        continue;
                    }

                    // Boolean text is mapped to numbers first: exactly false gives 0 and exactly
                    // true gives 1, while other casings pass unchanged.
                    string propertyValue = property.Value;
                    if (propertyValue == "false")
                    {
                        propertyValue = "0";
                    }
                    else if (property.Value == "true")
                    {
                        propertyValue = "1";
                    }

                    // Blank or whitespace values become null instead of being converted, so the
                    // property is still sent but empty.
                    var value = string.IsNullOrWhiteSpace(propertyValue) ? null : commercePropertyByType.Convert(property.Key, propertyValue);
                    var kvp = new KeyValuePair<string, object>(property.Key, value);
                    convertedProperties.Add(kvp);
                }
            }

            return convertedProperties;
        }

        /// <summary>
        /// Returns false for an unknown item. Otherwise it resolves product, catalog and optional
        /// variant as UpdateSku does, and reports whether the first stock record has a non-blank
        /// ProductId.
        /// </summary>
        private static bool DoesSkuExist(string itemId)
        {
            var item = Context.ContentDatabase.GetItem(itemId);

            if (item == null)
            {
                return false;
            }

            // Account for sku in variants
            string variantId = string.Empty;
            string productId;
            string catalogName;

            if (item.TemplateName.EndsWith("Variant", StringComparison.OrdinalIgnoreCase))
            {
                variantId = item.Name;
                productId = item.Parent.Name;
                catalogName = item.Parent.Fields["catalogName"].Value;
            }
            else
            {
                productId = item.Name;
                catalogName = item.Fields["CatalogName"].Value;
            }

            var provider = new CommerceInventoryServiceProvider();
            var inventoryProduct = new List<CommerceInventoryProduct>();
            var inventoryProductModel = new CommerceInventoryProduct() { ProductId = productId, CatalogName = catalogName };

            // The variant id is only set for variant items, so a product lookup sends none.
            if (!string.IsNullOrWhiteSpace(variantId))
            {
                inventoryProductModel.VariantId = variantId;
            }

            inventoryProduct.Add(inventoryProductModel);

            var stockInformation = new GetStockInformationRequest(string.Empty, inventoryProduct, Entities.Inventory.StockDetailsLevel.All);
            // First throws if no records come back; a blank ProductId on the returned record is
            // read as no SKU.
            var stockInformationResult = provider.GetStockInformation(stockInformation).StockInformation.First() as CommerceStockInformation;

            return !string.IsNullOrWhiteSpace(stockInformationResult.ProductId);
        }
    }
}
