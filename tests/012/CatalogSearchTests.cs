/*
 * Queries the CommerceSearch actions as the merchandiser against the seeded catalogs Outdoor,
 * Winter and Summer Sale. Each test makes its calls first and asserts afterwards, reading fields
 * out of the JSON with Values or the local Facets helper. The results show how sorting is named:
 * "aname" sorts ascending by name, while "dname" and "dlistprice" sort descending. One test adds a
 * category and two products to Winter so it can check that list prices sort as numbers.
 */
using System.Linq;
using Xunit;
using static Tests.Merchandising.CatalogEditingTests;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.8: browsing and searching the catalogs through the catalog index, with facets, sorting, paging and
    /// exclusions.
    /// </summary>
    [Collection("Merchandising catalogs")]
    public class CatalogSearchTests
    {
        private const string Outdoor = "{EB37B562-FDB3-492D-B00A-4324F56C2D09}";
        private const string SummerSale = "{C6B9236F-F0B7-4A98-AC0E-86235A6FA3DE}";

        private readonly ShellClient client;

        public CatalogSearchTests(MerchandisingSite site)
        {
            this.client = site.SignIn(@"sitecore\merchandiser", "merchandiser");
        }

        [Fact]
        public void BrowseActionsWalkTheCatalogTree()
        {
            var catalogs = Values(this.client.Call("CommerceSearch/GetCatalogs"), "name");
            var baseCatalogs = Values(this.client.Call("CommerceSearch/GetBaseCatalogs"), "name");
            var customCatalogs = Values(this.client.Call("CommerceSearch/GetVirtualCatalogs"), "name");
            var groups = Values(this.client.Call("CommerceSearch/GetCatalogSets"), "name");
            var rootCategories = this.client.Call("CommerceSearch/GetRootCategories", "id", Outdoor);
            var subCategories = Values(this.client.Call("CommerceSearch/GetCategories", "id", Skis), "name");
            var rootProducts = Values(this.client.Call("CommerceSearch/GetRootProducts", "id", Outdoor), "name");
            // fields is a pipe-separated list of the properties to return for each product.
            var products = this.client.Call("CommerceSearch/GetCategoryProducts", "id", Tents, "fields", "itemid|name|_displayname|primaryParentCategory|description");
            var variants = Values(this.client.Call("CommerceSearch/GetProductVariants", "id", Tent2P), "Name");
            var parents = Values(this.client.Call("CommerceSearch/GetParentCategories", "id", Tent2P), "name");
            var item = this.client.Call("CommerceSearch/GetItem", "id", Tent2P, "language", "en-US").Json;
            var items = this.client.Call("CommerceSearch/GetItems", "itemIds", Tent2P + "|" + Pack30, "itemType", "Product").Json;
            // Field names may contain spaces, as "__Display name" does.
            var relationships = this.client.Call("CommerceSearch/GetRelationships", "id", Tent2P, "fields", "RelationshipName|TargetItemType|TargetItemId|__Display name");

            // Except allows extra catalogs, such as ones other tests in the collection create,
            // while still requiring these three.
            Assert.Empty(new[] { "Outdoor", "Winter", "Summer Sale" }.Except(catalogs));
            Assert.DoesNotContain("Summer Sale", baseCatalogs);
            Assert.Contains("Summer Sale", customCatalogs);
            Assert.DoesNotContain("Outdoor", customCatalogs);
            Assert.Contains("All Gear", groups);
            // No sorting is requested here; Tents then Backpacks is the order the action returns.
            Assert.Equal(new[] { "Tents", "Backpacks" }, Values(rootCategories, "name"));
            // clickPath joins the ids from catalog to category with "|".
            Assert.Equal(Outdoor + "|" + Tents, Values(rootCategories, "clickPath")[0]);
            Assert.Equal(new[] { "Touring" }, subCategories);
            Assert.Equal(new[] { "GIFT-CARD" }, rootProducts);
            Assert.Equal(new[] { "Two-Person Tent:Tents:A light dome tent for two.", "Four-Person Tent:Tents:A family tent with two rooms." }, ((object[])products.Json["Items"]).Select(p => (string)((dynamic)p)["_displayname"] + ":" + ((dynamic)p)["primaryParentCategory"] + ":" + ((dynamic)p)["description"]));
            Assert.Equal(new[] { "TENT-2P-GRN", "TENT-2P-RED" }, variants);
            Assert.Equal(new[] { "Tents" }, parents);
            // isProduct comes back as a boolean, so the concatenation yields "True".
            Assert.Equal("Outdoor Gear:Two-Person Tent:True", item["catalogDisplayName"] + ":" + item["displayName"] + ":" + item["isProduct"]);
            // Prices come back in the order of the requested ids, TENT-2P then PACK-30.
            Assert.Equal(new[] { "199.00", "89.00" }, ((object[])items).Select(i => (string)((dynamic)i)["listPrice"]));
            Assert.Equal("Accessory:Product:142e322c-c6c2-48ef-868b-0101f730b2ba:Daypack 30 l", string.Join(":", ((dynamic)((object[])relationships.Json["Items"])[0])["RelationshipName"], ((dynamic)((object[])relationships.Json["Items"])[0])["TargetItemType"], ((dynamic)((object[])relationships.Json["Items"])[0])["TargetItemId"], ((dynamic)((object[])relationships.Json["Items"])[0])["__Display name"]));
        }

        [Fact]
        public void SearchActionsFindItemsByTermNameAndType()
        {
            // The untyped content search matches both products and the category whose names
            // contain "Tent".
            var content = Values(this.client.Call("CommerceSearch/GetContentSearchResults", "searchTerm", "Tent", "sorting", "aname"), "name");
            var catalogsByTerm = Values(this.client.Call("CommerceSearch/GetContentSearchResultsForItemType", "itemType", "catalog", "searchTerm", "Out"), "name");
            var categoriesOfCatalog = Values(this.client.Call("CommerceSearch/GetContentSearchResultsForItemType", "itemType", "Category", "catalogName", "Outdoor"), "name");
            // An exclusion drops matches from the excluded item's catalog. A Tents id leaves
            // Winter's Skis and Touring, while the Ski160 id on the next line removes them.
            var otherCatalogs = Values(this.client.Call("CommerceSearch/GetContentSearchResultsForItemType", "itemType", "Category", "searchTerm", "Skis", "exclusions", Tents), "name");
            var sameCatalog = Values(this.client.Call("CommerceSearch/GetContentSearchResultsForItemType", "itemType", "Category", "searchTerm", "Skis", "exclusions", Ski160), "name");
            // "dname" sorts by name descending, which reverses the "aname" order.
            var productsByTerm = Values(this.client.Call("CommerceSearch/GetContentSearchResultsForItemType", "itemType", "product", "searchTerm", "Tent", "sorting", "dname"), "name");
            // The base catalogs are eligible, while the custom catalog itself is not.
            var eligible = Values(this.client.Call("CommerceSearch/GetEligibleCatalogsForCustomCatalog", "id", SummerSale), "name");
            // SKUs are comma-separated; the space after a comma and the empty trailing entries
            // neither add matches nor break the search.
            var bySku = Values(this.client.Call("CommerceSearch/GetProductsBySku", "searchTerm", "TENT-2P, PACK-30,,", "sorting", "aname"), "name");
            var byName = Values(this.client.Call("CommerceSearch/GetCategoriesByName", "searchTerm", "Tents,Skis", "sorting", "aname"), "name");
            // catalogname shows that the SKI-160 product comes from Winter.
            var byType = Values(this.client.Call("CommerceSearch/GetCommerceItemsByName", "itemType", "Product", "searchTerm", "SKI-160"), "catalogname");

            Assert.Equal(new[] { "TENT-2P", "TENT-4P", "Tents" }, content);
            Assert.Equal(new[] { "Outdoor" }, catalogsByTerm);
            Assert.Equal(new[] { "Tents", "Backpacks" }, categoriesOfCatalog);
            Assert.Equal(new[] { "Skis", "Touring" }, otherCatalogs);
            Assert.Empty(sameCatalog);
            Assert.Equal(new[] { "TENT-4P", "TENT-2P" }, productsByTerm);
            Assert.Empty(new[] { "Outdoor", "Winter" }.Except(eligible));
            Assert.DoesNotContain("Summer Sale", eligible);
            Assert.Equal(new[] { "PACK-30", "TENT-2P" }, bySku);
            Assert.Equal(new[] { "Skis", "Tents" }, byName);
            Assert.Equal(new[] { "Winter" }, byType);
        }

        [Fact]
        public void FacetsFilterAndCountTheMatchesThatPagingAndSortingSlice()
        {
            // Descending list price with one item per page: TENT-4P is on page 0 and TENT-2P on
            // page index 1.
            var firstPage = this.client.Call("CommerceSearch/GetCategoryProducts", "id", Tents, "sorting", "dlistprice", "pageSize", "1", "pageIndex", "0");
            var secondPage = this.client.Call("CommerceSearch/GetCategoryProducts", "id", Tents, "sorting", "dlistprice", "pageSize", "1", "pageIndex", "1");
            // Facet pairs are joined with "&" and alternative values are split with "|". The
            // unmatched value Nobody does not empty the result.
            var filtered = this.client.Call("CommerceSearch/GetCategoryProducts", "id", Tents, "facets", "brand=Trailhead|Nobody&color=Red");
            var excluded = this.client.Call("CommerceSearch/GetCategoryProducts", "id", Tents, "exclusions", Tent4P);
            var searchPage = this.client.Call("CommerceSearch/GetProductContentSearchResults", "itemType", "product", "searchTerm", "Tent", "sorting", "aname", "pageSize", "1", "pageIndex", "1", "facets", "catalogname=Outdoor");

            Assert.Equal(new[] { "TENT-4P" }, Values(firstPage, "name"));
            Assert.Equal(new[] { "TENT-2P" }, Values(secondPage, "name"));
            // TotalCount counts every match, while ResultCount counts only the items on the page.
            Assert.Equal(2, secondPage.Json["TotalCount"]);
            Assert.Equal(1, secondPage.Json["ResultCount"]);
            // Facet counts cover all matches, not just the single item on the page.
            Assert.Equal(new[] { "brand:Summit=1,Trailhead=1" }, Facets(firstPage));
            Assert.Equal(new[] { "TENT-2P" }, Values(filtered, "name"));
            Assert.Equal(1, filtered.Json["TotalCount"]);
            // Counts reflect the filtered set, so only Trailhead remains, with 1.
            Assert.Equal(new[] { "brand:Trailhead=1" }, Facets(filtered));
            Assert.Equal(new[] { "TENT-2P" }, Values(excluded, "name"));
            Assert.Equal(new[] { "TENT-4P" }, Values(searchPage, "name"));
            Assert.Equal(2, searchPage.Json["TotalCount"]);
            // The catalogname filter is reported as a facet too, ahead of brand.
            Assert.Equal(new[] { "catalogname:Outdoor=2", "brand:Summit=1,Trailhead=1" }, Facets(searchPage));
        }

        [Fact]
        public void CategoryProductsSortByListPriceAsNumbers()
        {
            // The prices are chosen so that text order and numeric order disagree. As strings,
            // "689.00" sorts after "1175.00"; as numbers, 1175.00 is larger, so a descending
            // numeric sort puts it first.
            var category = Create(this.client, "CommerceCategory", CategoryTemplate, Winter, "Boards", "Boards");
            Create(this.client, "CommerceProduct", GearTemplate, category, "BOARD-1", "Board", "ListPrice", "689.00");
            Create(this.client, "CommerceProduct", GearTemplate, category, "BOARD-2", "Big Board", "ListPrice", "1175.00");

            var sorted = this.client.Call("CommerceSearch/GetCategoryProducts", "id", category, "fields", "name|listprice", "sorting", "dlistprice");

            Assert.Equal(new[] { "1175.00", "689.00" }, Values(sorted, "listprice"));
        }

        /// <summary>
        /// Renders each facet as "Name:value=count,..." with values sorted by name, so the checks
        /// do not depend on the order of the returned values; the order of the facets themselves is
        /// kept.
        /// </summary>
        private static string[] Facets(ShellResponse response)
        {
            return ((object[])response.Json["Facets"]).Select(f => (dynamic)f).Select(f => (string)f["Name"] + ":" + string.Join(",", ((object[])f["FoundValues"]).Select(v => (dynamic)v).OrderBy(v => (string)v["Name"]).Select(v => v["Name"] + "=" + v["AggregateCount"]))).ToArray();
        }
    }
}
