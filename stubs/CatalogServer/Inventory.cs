// Stand-in for the catalog server's inventory system: inventory catalogs are the items under the inventory catalogs
// root of the master database (template Inventory Catalog, item name = inventory catalog name, product catalogs in
// the field AssociatedProductCatalogs, '|'), their SKUs the items under them (template Inventory Sku: SkuId, SkuVariantId,
// ProductCatalogName and the stock properties as fields).
using System;
using System.Linq;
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
    }
}
