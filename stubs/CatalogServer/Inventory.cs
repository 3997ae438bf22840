// Stand-in for the catalog server's inventory system: inventory catalogs are the items under the inventory catalogs
// root of the master database (template Inventory Catalog, item name = inventory catalog name, product catalogs in
// the field AssociatedProductCatalogs, '|'), their SKUs the items under them (template Inventory Sku: SkuId, SkuVariantId,
// ProductCatalogName and the stock properties as fields).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sitecore;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace CommerceServer.Core.Catalog
{
    internal static class InventoryStore
    {
        internal static readonly ID RootId = new ID("{A878DE7A-E921-47A4-B338-2E582DBAE82F}");

        internal static readonly ID InventoryCatalogTemplateId = new ID("{C5E8C469-5580-4755-93C5-F62E11D014A5}");

        internal static readonly ID SkuTemplateId = new ID("{A42418BC-E80E-4DF6-BB19-9E60D6A4D346}");

        internal static Item Root
        {
            get { return CatalogStore.Database.GetItem(RootId); }
        }

        internal static Item GetInventoryCatalog(string name)
        {
            return Root.Children.FirstOrDefault(c => c.TemplateID == InventoryCatalogTemplateId && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The SKU of a product (and variant) of a product catalog, in whichever inventory catalog holds it.
        /// </summary>
        internal static Item GetSku(string productCatalogName, string productId, string variantId)
        {
            return Root.Axes.GetDescendants().FirstOrDefault(s => s.TemplateID == SkuTemplateId
                && string.Equals(s["ProductCatalogName"], productCatalogName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(s["SkuId"], productId, StringComparison.OrdinalIgnoreCase)
                && string.Equals(s["SkuVariantId"], variantId ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        internal static IEnumerable<string> AssociatedCatalogs(Item inventoryCatalog)
        {
            return inventoryCatalog["AssociatedProductCatalogs"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Adds the product catalog to the inventory catalog's associated catalogs, or removes it.
        /// </summary>
        internal static void Associate(Item inventoryCatalog, string productCatalogName, bool associate)
        {
            var names = AssociatedCatalogs(inventoryCatalog).Where(n => !string.Equals(n, productCatalogName, StringComparison.OrdinalIgnoreCase)).ToList();
            if (associate)
                names.Add(productCatalogName);
            Write(inventoryCatalog, new Dictionary<string, object> { { "AssociatedProductCatalogs", string.Join("|", names) } });
        }

        /// <summary>
        /// Writes the values to the item's fields of those names (the template's fields only), and the time to the
        /// stamp fields named.
        /// </summary>
        internal static void Write(Item item, IDictionary<string, object> values, params string[] stamps)
        {
            item.Editing.BeginEdit();
            foreach (var value in values)
                item[value.Key] = value.Value is DateTime ? DateUtil.ToIsoDate((DateTime)value.Value) : value.Value is bool ? ((bool)value.Value ? "1" : "0") : System.Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            foreach (var stamp in stamps)
                item[stamp] = DateUtil.ToIsoDate(DateTime.Now);
            item.Editing.EndEdit();
        }

        /// <summary>
        /// The field's value as its type says; null when empty.
        /// </summary>
        internal static object Value(Item item, string fieldName)
        {
            var value = item[fieldName];
            return string.IsNullOrEmpty(value) ? null : Convert(item.Fields[fieldName]?.Type, value);
        }

        /// <summary>
        /// A property's text as the value of its field type: Checkbox bool, Integer int, Number double, datetime
        /// (yyyyMMddTHHmmss) DateTime; anything else stays text.
        /// </summary>
        internal static object Convert(string type, string value)
        {
            switch (type)
            {
                case "Checkbox":
                    return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
                case "Integer":
                    return int.Parse(value, CultureInfo.InvariantCulture);
                case "Number":
                    return double.Parse(value, CultureInfo.InvariantCulture);
                case "datetime":
                    return DateUtil.ParseDateTime(value, DateTime.MinValue, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Why the template's items cannot keep one of the values (text that is no value of its field's type, such
        /// as "two" for an Integer); null when they can keep them all.
        /// </summary>
        internal static string Refusal(ID templateId, IEnumerable<Sitecore.Commerce.Entities.PropertyItem> values)
        {
            var fields = CatalogStore.Database.GetTemplate(templateId).Fields;
            foreach (var value in values.Where(v => v.Value is string && (string)v.Value != string.Empty))
            {
                var type = fields.FirstOrDefault(f => string.Equals(f.Name, value.Key, StringComparison.OrdinalIgnoreCase))?.Type;
                try
                {
                    Convert(type, (string)value.Value);
                }
                catch (Exception exception) when (exception is FormatException || exception is OverflowException)
                {
                    return "The value " + value.Value + " of " + value.Key + " is no " + type + ".";
                }
            }

            return null;
        }

        /// <summary>
        /// The properties of an inventory catalog or SKU: its template's fields but the standard ones.
        /// </summary>
        internal static IEnumerable<string> PropertyNames(Item item)
        {
            return item.Template.Fields.Select(f => f.Name).Where(n => !n.StartsWith("__", StringComparison.Ordinal));
        }

        internal static CommerceStockLocation Location(Item item)
        {
            var location = new CommerceStockLocation();
            foreach (var field in PropertyNames(item).Where(n => n != "AssociatedProductCatalogs"))
                location.Properties.Add(field, Value(item, field));
            location.AssociatedProductCatalogs.AddRange(AssociatedCatalogs(item));
            return location;
        }

        /// <summary>
        /// The SKU's stock: its fields as properties, and the named members.
        /// </summary>
        internal static CommerceStockInformation StockInformation(Item sku)
        {
            var stock = new CommerceStockInformation
            {
                ProductId = sku["SkuId"],
                VariantId = sku["SkuVariantId"],
                ProductCatalogName = sku["ProductCatalogName"],
                InventoryCatalogName = sku["InventoryCatalogName"],
                InventoryStatus = (StockStatus)((int?)Value(sku, "Status") ?? 0),
                OnHandQuantity = (double?)Value(sku, "OnHandQuantity") ?? 0,
                ExcessOnHandQuantity = (double?)Value(sku, "ExcessOnHandQuantity") ?? 0,
                ReorderPoint = (double?)Value(sku, "ReorderPoint") ?? 0,
                TargetQuantity = (double?)Value(sku, "TargetQuantity") ?? 0,
                StockOutThreshold = (double?)Value(sku, "StockOutThreshold") ?? 0,
                LastRestocked = (DateTime?)Value(sku, "LastRestocked"),
                LastModified = (DateTime?)Value(sku, "SkuLastModified"),
                UnitOfMeasure = sku["UnitOfMeasure"],
                Memo = sku["Memo"],
            };
            foreach (var field in PropertyNames(sku))
                stock.Properties[field] = Value(sku, field);
            return stock;
        }

        /// <summary>
        /// Writes the stock's identity, status and properties to the SKU.
        /// </summary>
        internal static void WriteSku(Item sku, CommerceStockInformation stock, string inventoryCatalogName)
        {
            var values = new Dictionary<string, object>(stock.Properties, StringComparer.OrdinalIgnoreCase);
            values["SkuId"] = stock.ProductId;
            values["SkuVariantId"] = stock.VariantId ?? string.Empty;
            values["ProductCatalogName"] = stock.ProductCatalogName;
            values["InventoryCatalogName"] = inventoryCatalogName;
            values["Status"] = (int)stock.InventoryStatus;
            Write(sku, values, "SkuLastModified");
        }
    }
}
