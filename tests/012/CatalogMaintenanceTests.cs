/*
 * Runs one long scenario against the shared merchandising site, signed in as the merchandiser. It
 * refreshes caches and the index, then creates a custom catalog "Tent Sale" with rules over the
 * Outdoor base catalog and rebuilds it. It then browses and overrides the catalog's products,
 * resets the overrides and finally deletes the catalog. The order matters: rules must be saved
 * before the rebuild, and the rebuild must finish before the category and product queries can see
 * the catalog's content. Create, Values, Winter, Tent4P and the templates come from
 * CatalogEditingTests through using static.
 */
using System.Linq;
using Xunit;
using static Tests.Merchandising.CatalogEditingTests;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.7: the catalog actions of the merchandising pages: site caches, the server index, and building a custom
    /// catalog from its rules, with its prices and property overrides.
    /// </summary>
    [Collection("Merchandising catalogs")]
    public class CatalogMaintenanceTests
    {
        private readonly ShellClient client;

        public CatalogMaintenanceTests(MerchandisingSite site)
        {
            this.client = site.SignIn(@"sitecore\merchandiser", "merchandiser");
        }

        [Fact]
        public void RefreshesCachesAndIndexAndBuildsCustomCatalogsFromTheirRules()
        {
            var caches = this.client.Call("CommerceCatalogAction/RefreshSiteCaches");
            var index = this.client.Call("CommerceCatalogAction/UpdateServerIndex");
            var sale = Create(this.client, "CommerceCustomCatalog", CustomCatalogTemplate, CatalogsRoot, "Tent Sale", "Tent Sale", "DefaultLanguage", "en-US");
            // Three rules are joined with "|": include the Tents category, exclude variant
            // TENT-2P-RED of TENT-2P, and price Tents at a 10 percent discount. The Replace works
            // because each Rule string has exactly one closing brace, so the Amount fields land
            // inside that object.
            var rules = string.Join("|", Rule("Inclusion", "Tents", string.Empty, string.Empty), Rule("Exclusion", string.Empty, "TENT-2P", "TENT-2P-RED"), Rule("Pricing", "Tents", string.Empty, string.Empty).Replace("}", ",\"Amount\":\"10\",\"ProgrammaticPricingRule\":\"Discount Percentage\"}"));
            Assert.StartsWith("success|", (string)this.client.Call("CommerceCustomCatalog/Update", "itemId", sale, "currentLanguage", "en-US", "overrideChanges", "true", "rulesToAddAndDelete", rules).Json["Status"]);

            // Three ids are sent, but the assertions expect two entries: NeedsRebuild for the new
            // catalog and a null status after it. The unparsable id adds none.
            var before = this.client.Call("CommerceCatalogAction/GetVirtualCatalogStatus", "virtualCatalogs", sale + "|" + Winter + "|not-an-id");
            var rebuild = this.client.Call("CommerceCatalogAction/RebuildVirtualCatalogs", "virtualCatalogs", sale);
            var after = this.client.Call("CommerceCatalogAction/GetVirtualCatalogStatus", "virtualCatalogs", sale);
            // Single holds because the inclusion rule brings in only the Tents category.
            var tents = Values(this.client.Call("CommerceSearch/GetRootCategories", "id", sale), "itemId").Single();
            var products = this.client.Call("CommerceSearch/GetCategoryProducts", "id", tents, "fields", "itemid|name|listprice|basecatalogname", "sorting", "aname");
            // Sorting is by ascending name ("aname"), so index 0 is TENT-2P and index 1 is
            // TENT-4P.
            var tent2P = Values(products, "itemId")[0];
            var tent4P = Values(products, "itemId")[1];
            var variants = this.client.Call("CommerceSearch/GetProductVariants", "id", tent2P);
            // These overrides apply to the custom catalog's copy of the product and are reset
            // further down.
            this.client.Call("CommerceProduct/Update", "itemId", tent4P, "currentLanguage", "en-US", "overrideChanges", "true", "ListPrice", "250.00", "Brand", "Acme");
            var overridden = this.client.Call("CommerceSearch/GetItems", "itemIds", tent4P, "itemType", "Product").Json[0]["listPrice"];

            Assert.Equal("Site caches have been refreshed", caches.Json["responseMessage"]);
            Assert.Equal("Commerce Server Full Text Index refresh is complete.", index.Json["responseMessage"]);
            Assert.Equal(new[] { "NeedsRebuild", null }, ((object[])before.Json).Select(s => (string)((dynamic)s)["RebuildStatus"]));
            Assert.Equal("Rebuilding 1 Custom Catalog(s).", rebuild.Json["responseMessage"]);
            Assert.Equal("Ready", ((dynamic)((object[])after.Json)[0])["RebuildStatus"]);
            Assert.Equal(new[] { "TENT-2P", "TENT-4P" }, Values(products, "name"));
            // Discount pricing: TENT-2P lists at 199.00 in the base catalog, and 199.00 less 10
            // percent is 179.10.
            Assert.Equal(new[] { "179.10", "296.10" }, Values(products, "listprice"));
            Assert.Equal(new[] { "Outdoor", "Outdoor" }, Values(products, "basecatalogname"));
            // The exclusion rule removes TENT-2P-RED, leaving only the green variant, priced with
            // the same discount.
            Assert.Equal(new[] { "TENT-2P-GRN:179.10" }, Values(variants, "Name").Zip(Values(variants, "listPrice"), (n, p) => n + ":" + p));
            Assert.Equal("250.00", overridden);
            // Resetting by the name "Brand" reports "false". Resetting cy_list_price returns the
            // restored price 296.10, and omitting fieldName resets the item and reports "true".
            Assert.Equal("false", this.client.Call("CommerceProduct/ResetField", "id", tent4P, "fieldName", "Brand").Body);
            Assert.Equal("296.10", this.client.Call("CommerceProduct/ResetField", "id", tent4P, "fieldName", "cy_list_price").Body);
            Assert.Equal("true", this.client.Call("CommerceProduct/ResetField", "id", tent4P).Body);
            // This uses the imported Tent4P id, not the custom-catalog copy tent4P, and the reset
            // reports "false".
            Assert.Equal("false", this.client.Call("CommerceProduct/ResetField", "id", Tent4P, "fieldName", "cy_list_price").Body);
            var reverted = this.client.Call("CommerceSearch/GetCategoryProducts", "id", tents, "fields", "name|brand|listprice", "sorting", "aname");
            // After the resets the brands are back to Trailhead and Summit, and the discounted
            // prices return.
            Assert.Equal(new[] { "Trailhead", "Summit" }, Values(reverted, "brand"));
            Assert.Equal(new[] { "179.10", "296.10" }, Values(reverted, "listprice"));
            // No failed deletions means the custom catalog is gone for later tests.
            Assert.Empty((object[])this.client.Call("CommerceCatalogAction/DeleteCatalogs", "catalogsToDelete", sale).Json["failedCatalogDeletions"]);
        }

        /// <summary>
        /// Builds one rule object as JSON text by concatenation, always against the Outdoor base
        /// catalog and with PendingOperation "Add".
        /// </summary>
        private static string Rule(string type, string category, string product, string variant)
        {
            return "{\"ProgrammaticRuleType\":\"" + type + "\",\"BaseCatalog\":\"Outdoor\",\"ProgrammaticCategory\":\"" + category + "\",\"ProgrammaticProductId\":\"" + product + "\",\"VariantId\":\"" + variant + "\",\"PendingOperation\":\"Add\"}";
        }
    }
}
