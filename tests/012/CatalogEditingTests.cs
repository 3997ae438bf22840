/*
 * Drives the merchandising pages' create, update, validate and delete actions through a signed-in
 * client, then checks the answers and what search returns afterwards. The collection gives these
 * tests their own MerchandisingSite, which every test in the class shares. Items one test creates
 * therefore stay for the others, so tests use fresh names or check with Contains where other tests
 * add items. Create posts a create form and checks that the answer is an item id. Update posts an
 * overriding update and checks for success. The two Values overloads pull one key from each entry
 * of a JSON list.
 */
using System.Linq;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// A CMS site of its own for the tests that change the catalogs (012.3 to 012.8), so the other merchandising tests
    /// see the sample data as it ships.
    /// </summary>
    [CollectionDefinition("Merchandising catalogs")]
    public class MerchandisingCatalogsCollection : ICollectionFixture<MerchandisingSite>
    {
    }

    /// <summary>
    /// 012.3 to 012.6: creating, updating, validating and deleting catalog items, as the merchandising pages post them.
    /// </summary>
    [Collection("Merchandising catalogs")]
    public class CatalogEditingTests
    {
        /// <summary>
        /// Ids of the templates and sample items the forms post against; the internal ones can be
        /// reached by other classes in the test assembly.
        /// </summary>
        internal const string CatalogTemplate = "{19988B71-6F3D-43EB-8253-E6D451878922}";
        internal const string CustomCatalogTemplate = "{C6E2D219-E6F1-448D-9759-51FB60230AEE}";
        internal const string CatalogsRoot = "{08BFB57F-DAC9-4B11-90C5-5D19647899EF}";
        internal const string CategoryTemplate = "{3F445219-041C-4B37-84CE-2D6FC1DE93CD}";
        internal const string GearTemplate = "{5E3EF6F7-CE2E-4253-8AF6-D7277AD466AD}";
        internal const string TentTemplate = "{6C7CB942-1990-42C0-94D0-36580173A0C1}";
        internal const string TentVariantTemplate = "{02237C1F-967F-4350-8500-0512514A7CE4}";
        internal const string Winter = "{342CBDD5-0CD2-423C-96B8-7BF4A763C2DB}";
        internal const string Skis = "{1EF32D59-E9D8-4B7B-BD45-1F675BE544C1}";
        internal const string Ski160 = "{693269EB-9B03-4574-9FA8-CBEC202B21CD}";
        internal const string Tents = "{09A53AF4-A984-428A-9CAD-492D0245A7E8}";
        internal const string Tent2P = "{3A7DEE59-7857-4495-AAC6-EB609C4CC83C}";
        internal const string Tent4P = "{220C3F55-EB71-4902-BCE4-274C22016A53}";
        internal const string Pack30 = "{142E322C-C6C2-48EF-868B-0101F730B2BA}";
        private const string GroupsRoot = "{DAB06D72-3EE5-4B76-B9D5-02A143CD3344}";
        private const string StaticGroupTemplate = "{D275B180-E389-4888-B808-9F9BDF9E694D}";
        private const string DynamicGroupTemplate = "{E0302438-9691-491D-B19F-CD2B888E9353}";

        private readonly ShellClient client;

        public CatalogEditingTests(MerchandisingSite site)
        {
            // xUnit makes a new instance for each test, so each test signs in again on the shared
            // site with the merchandiser account.
            this.client = site.SignIn(@"sitecore\merchandiser", "merchandiser");
        }

        /// <summary>
        /// Posts a create form; a created item answers with its id as text.
        /// </summary>
        internal static string Create(ShellClient client, string controller, string template, string parent, string name, string displayName, params string[] fields)
        {
            // The fixed fields come first as name and value pairs, then the caller's fields, so
            // callers must also pass fields in pairs.
            var answer = client.Call(controller + "/Create", new[] { "templateId", template, "parentId", parent, "name", name, "__Display name", displayName }.Concat(fields).ToArray()).Body;
            // An id answers as 36 uppercase hex digits and dashes inside braces; an error answer
            // fails here, before the test goes on.
            Assert.Matches("^{[0-9A-F-]{36}}$", answer);
            return answer;
        }

        internal static string[] Values(ShellResponse response, string key)
        {
            // Reads the Items list of the JSON answer. Each entry is read through dynamic and cast
            // to string, so a missing or non-string value fails at run time.
            return ((object[])response.Json["Items"]).Select(i => (string)((dynamic)i)[key]).ToArray();
        }

        [Fact]
        public void CreatesCatalogsCategoriesProductsVariantsAndGroupsInTheirCatalog()
        {
            // languages holds locale ids: 1033 and 1036, which the metadata call lists back as
            // en-US and fr-FR.
            var catalog = Create(this.client, "CommerceCatalog", CatalogTemplate, CatalogsRoot, "Bikes", "Bike Shop", "DefaultLanguage", "en-US", "Currency", "EUR", "languages", "1033|1036", "defaultLanguageOnCreate", "en-US");
            var category = Create(this.client, "CommerceCategory", CategoryTemplate, catalog, "Road", "Road Bikes", "Season", "Summer");
            var product = Create(this.client, "CommerceProduct", TentTemplate, category, "BIKE-1", "Racer", "ListPrice", "999.00", "Capacity", "1");
            var variant = Create(this.client, "CommerceVariant", TentVariantTemplate, product, "BIKE-1-BLK", "Racer, black", "ListPrice", "999.00", "Color", "Black");
            Create(this.client, "CommerceCustomCatalog", CustomCatalogTemplate, CatalogsRoot, "Bike Sale", "Bike Sale", "DefaultLanguage", "en-US");
            Create(this.client, "CommerceStaticCatalogGroup", StaticGroupTemplate, GroupsRoot, "Two Wheels", "Two Wheels", "IncludedCatalogs", "Bikes");
            var dynamicGroup = Create(this.client, "CommerceDynamicCatalogGroup", DynamicGroupTemplate, GroupsRoot, "Euro", "Euro Shops", "Expression", "Currency = 'EUR'");

            Assert.Equal(new[] { "en-US", "fr-FR" }, Values(this.client.Call("CommerceMetadata/GetCatalogLanguages", "id", catalog), "language"));
            // fields names the columns the search answer carries, separated by pipes.
            var products = this.client.Call("CommerceSearch/GetCategoryProducts", "id", category, "fields", "name|catalogname|listprice");
            Assert.Equal(new[] { "BIKE-1" }, Values(products, "name"));
            Assert.Equal(new[] { "Bikes" }, Values(products, "catalogname"));
            Assert.Equal(variant, Values(this.client.Call("CommerceSearch/GetProductVariants", "id", product), "itemId").Single());
            Assert.Contains("Bike Sale", Values(this.client.Call("CommerceSearch/GetVirtualCatalogs"), "name"));
            Assert.Contains("Two Wheels", Values(this.client.Call("CommerceSearch/GetCatalogSets"), "name"));
            // The expression matches catalogs whose currency is EUR: Winter from the sample data,
            // and Bikes, which was created here with EUR.
            Assert.Equal("Winter|Bikes", this.client.Call("CommerceSearch/GetItem", "id", dynamicGroup).Json["includedCatalogs"]);
        }

        [Fact]
        public void CreateRefusesLongOrMissingNamesAndDisplayNamesAndNamesInUse()
        {
            // Each string is one character over its limit: names may have 85 characters and
            // display names 128.
            var longName = new string('n', 86);
            var longDisplayName = new string('d', 129);

            var tooLong = this.client.Call("CommerceCatalog/Create", "templateId", CatalogTemplate, "parentId", CatalogsRoot, "name", longName, "__Display name", longDisplayName, "DefaultLanguage", "en-US");
            // An empty name and an empty display name must give both required-field errors, in
            // that order.
            var missing = this.client.Call("CommerceProduct/Create", "templateId", GearTemplate, "parentId", Skis, "name", "", "__Display name", "");
            var productTooLong = this.client.Call("CommerceProduct/Create", "templateId", GearTemplate, "parentId", Skis, "name", longName, "__Display name", longDisplayName);
            // Outdoor and TENT-2P-GRN are already in use, so each create answers with a single
            // duplicate error.
            var catalogInUse = this.client.Call("CommerceCatalog/Create", "templateId", CatalogTemplate, "parentId", CatalogsRoot, "name", "Outdoor", "__Display name", "Outdoor", "DefaultLanguage", "en-US");
            var variantInUse = this.client.Call("CommerceVariant/Create", "templateId", TentVariantTemplate, "parentId", Tent2P, "name", "TENT-2P-GRN", "__Display name", "Green", "ListPrice", "1");
            // A non-numeric ListPrice is refused and no product is created, which the search check
            // on Skis confirms.
            var badField = this.client.Call("CommerceProduct/Create", "templateId", GearTemplate, "parentId", Skis, "name", "SKI-X", "__Display name", "X", "ListPrice", "cheap");

            Assert.Equal(new[] { "Name must be 85 characters or fewer.", "Display Name must be 128 characters or fewer." }, Values(tooLong, "Errors", "ErrorMessage"));
            Assert.Equal(new[] { "Name is a required field.", "Display Name is a required field." }, Values(missing, "Errors", "ErrorMessage"));
            Assert.Equal(new[] { "Name must be 85 characters or fewer.", "Display Name must be 128 characters or fewer." }, Values(productTooLong, "Errors", "ErrorMessage"));
            Assert.Equal(new[] { "A catalog with that name already exists." }, Values(catalogInUse, "Errors", "ErrorMessage"));
            Assert.Equal(new[] { "A variant with that ID already exists." }, Values(variantInUse, "Errors", "ErrorMessage"));
            Assert.Equal(new[] { "List Price must be a number." }, Values(badField, "Errors", "ErrorMessage"));
            Assert.DoesNotContain("SKI-X", Values(this.client.Call("CommerceSearch/GetCategoryProducts", "id", Skis), "name"));
            // A static group accepts the 129-character display name that catalogs and products
            // refuse; Create asserts that it answers with an id.
            Create(this.client, "CommerceStaticCatalogGroup", StaticGroupTemplate, GroupsRoot, "Long Label", longDisplayName);
        }

        [Fact]
        public void CreateRefusesADynamicGroupWhoseExpressionCannotBeEvaluatedAndKeepsNoGroup()
        {
            // The expression cannot be evaluated, so the answer is failed, with the error tied to
            // the Expression control.
            var refused = this.client.Call("CommerceDynamicCatalogGroup/Create", "templateId", DynamicGroupTemplate, "parentId", GroupsRoot, "name", "Broken", "__Display name", "Broken", "Expression", "Currency === 'EUR'");

            Assert.Equal("failed", refused.Json["Status"]);
            Assert.Equal(new[] { "Expression" }, Values(refused, "Errors", "ControlId"));
            Assert.DoesNotContain("Broken", Values(this.client.Call("CommerceSearch/GetCatalogSets"), "name"));
        }

        [Fact]
        public void UpdateAnswersPriorUpdateForAStaleStampUnlessOverridden()
        {
            var product = Create(this.client, "CommerceProduct", GearTemplate, Skis, "SKI-170", "Ski 170", "ListPrice", "100.00");
            // updatedDate is the stamp a form would send back as lastModified.
            var created = (string)this.client.Call("CommerceSearch/GetItem", "id", product).Json["updatedDate"];

            // A stamp that is not the item's current one answers priorUpdate without saving.
            var stale = this.client.Call("CommerceProduct/Update", "itemId", product, "currentLanguage", "en-US", "lastModified", "20240101T000000Z", "ListPrice", "110.00");
            // The matching stamp saves, and the status carries the new stamp after success|.
            var saved = (string)this.client.Call("CommerceProduct/Update", "itemId", product, "currentLanguage", "en-US", "lastModified", created, "ListPrice", "120.00").Json["Status"];
            // After the save, the creation stamp is stale, so this update is refused like the
            // first one.
            var overtaken = this.client.Call("CommerceProduct/Update", "itemId", product, "currentLanguage", "en-US", "lastModified", created, "ListPrice", "130.00");
            // "success|" has eight characters, so Substring(8) leaves just the new stamp. With it
            // the update reaches field validation, which reports both errors in form order.
            var invalid = this.client.Call("CommerceProduct/Update", "itemId", product, "currentLanguage", "en-US", "lastModified", saved.Substring(8), "ListPrice", "cheap", "__Display name", new string('d', 129));
            // overrideChanges skips the stamp check. The posted __Renderings value is not stored,
            // as the search over the product's fields shows.
            var overridden = this.client.Call("CommerceProduct/Update", "itemId", product, "currentLanguage", "en-US", "lastModified", created, "overrideChanges", "true", "ListPrice", "140.00", "__Renderings", "<r />");

            Assert.Equal("priorUpdate", stale.Json["Status"]);
            Assert.Matches("^success\\|\\d{8}T\\d{6}Z$", saved);
            Assert.NotEqual(created, saved.Substring(8));
            Assert.Equal("priorUpdate", overtaken.Json["Status"]);
            Assert.Equal(new[] { "List Price must be a number.", "Display Name must be 128 characters or fewer." }, Values(invalid, "Errors", "ErrorMessage"));
            Assert.StartsWith("success|", (string)overridden.Json["Status"]);
            Assert.Equal("140.00", this.client.Call("CommerceSearch/GetItems", "itemIds", product, "itemType", "Product").Json[0]["listPrice"]);
            Assert.DoesNotContain("<r />", Values(this.client.Call("CommerceSearch/GetCategoryProducts", "id", Skis, "fields", "name|__Renderings"), "__Renderings"));
        }

        [Fact]
        public void UpdateSavesCatalogLanguagesCategoryMembersAndRelationships()
        {
            // Created with two languages and then updated to one, so the metadata call must list
            // only en-US afterwards.
            var catalog = Create(this.client, "CommerceCatalog", CatalogTemplate, CatalogsRoot, "Trails", "Trails", "DefaultLanguage", "en-US", "languages", "1033|1036", "defaultLanguageOnCreate", "en-US");
            var category = Create(this.client, "CommerceCategory", CategoryTemplate, Winter, "Deals", "Deals");
            var product = Create(this.client, "CommerceProduct", GearTemplate, Winter, "POLE-1", "Pole");

            this.Update("CommerceCatalog", catalog, "languages", "1033", "DefaultLanguage", "en-US");
            // addedProducts and removedProducts take pipe-separated item ids. Adding Ski160 gives
            // it a second parent category; removing it leaves Skis as its only parent.
            this.Update("CommerceCategory", category, "addedProducts", product + "|" + Ski160);
            var added = this.client.Call("CommerceSearch/GetCategoryProducts", "id", category);
            var parents = this.client.Call("CommerceSearch/GetParentCategories", "id", Ski160);
            this.Update("CommerceCategory", category, "removedProducts", Ski160);
            // Each relationship reads target id;target type;name;description;reciprocal flag, with
            // an optional description for the reciprocal side. The second one is reciprocal, so it
            // also shows on Skis as See poles.
            this.Update("CommerceProduct", product, "addedRelationships", Ski160 + ";Product;Accessory;Fits the ski;false|" + Skis + ";Category;Related;See also;true;See poles");
            var related = this.client.Call("CommerceSearch/GetRelationships", "id", product);
            var reciprocal = this.client.Call("CommerceSearch/GetRelationships", "id", Skis);
            // An edit matches on target, type and name and changes the description. The delete
            // names target, type, name and the reciprocal flag, and removes the reciprocal entry
            // on Skis with it.
            this.Update("CommerceProduct", product, "editedRelationships", Ski160 + ";Product;Accessory;Fits every ski", "deletedRelationships", Skis + ";Category;Related;true");

            Assert.Equal(new[] { "en-US" }, Values(this.client.Call("CommerceMetadata/GetCatalogLanguages", "id", catalog), "language"));
            // Sorted before comparing, so the answer's order does not matter here.
            Assert.Equal(new[] { "POLE-1", "SKI-160" }, Values(added, "name").OrderBy(n => n));
            Assert.Equal(new[] { "Skis", "Deals" }, Values(parents, "name"));
            Assert.Equal(new[] { "POLE-1" }, Values(this.client.Call("CommerceSearch/GetCategoryProducts", "id", category), "name"));
            Assert.Equal(new[] { "Skis" }, Values(this.client.Call("CommerceSearch/GetParentCategories", "id", Ski160), "name"));
            // Joins each relationship's name, description and direction; the reciprocal one is
            // listed first and reads Two-way.
            Assert.Equal(new[] { "Related:See also:Two-way", "Accessory:Fits the ski:One-way" }, Values(related, "RelationshipName").Zip(Values(related, "RelationshipDescription"), (n, d) => n + ":" + d).Zip(Values(related, "IsReciprocal"), (r, w) => r + ":" + w));
            Assert.Equal(new[] { "See poles" }, Values(reciprocal, "RelationshipDescription"));
            var edited = this.client.Call("CommerceSearch/GetRelationships", "id", product);
            Assert.Equal(new[] { "Fits every ski" }, Values(edited, "RelationshipDescription"));
            Assert.Empty(Values(this.client.Call("CommerceSearch/GetRelationships", "id", Skis), "RelationshipName"));
        }

        [Fact]
        public void UpdateKeepsTheStockOfProductsAndVariantsAfterCheckingIt()
        {
            const string Tent2PRed = "{BBBE673B-BA17-444C-A2A0-9D97BB8A4A8C}";

            // Inventory fields are posted under inventory[...] keys. TargetQuantity is not posted,
            // so it keeps its stored 20.
            this.Update("CommerceProduct", Tent4P, "inventory[OnHandQuantity]", "30", "inventory[InventoryStatus]", "BackOrderable");
            // overrideChanges with no lastModified still reaches validation, which refuses the
            // non-numeric quantity.
            var invalid = this.client.Call("CommerceProduct/Update", "itemId", Tent4P, "currentLanguage", "en-US", "overrideChanges", "true", "inventory[OnHandQuantity]", "many");
            this.Update("CommerceVariant", Tent2PRed, "inventory[OnHandQuantity]", "7", "inventory[InventoryCatalogName]", "Default");
            var product = this.client.Call("CommerceProduct/GetInventoryDetailsForProduct", "id", Tent4P).Json;
            var variant = this.client.Call("CommerceVariant/GetInventoryDetailsForVariant", "id", Tent2PRed).Json;

            Assert.Equal(new[] { "OnHandQuantity must be a number." }, Values(invalid, "Errors", "ErrorMessage"));
            Assert.Equal("30:BackOrderable:20", product["OnHandQuantity"] + ":" + product["InventoryStatus"] + ":" + product["TargetQuantity"]);
            Assert.Equal("7:Default", variant["OnHandQuantity"] + ":" + variant["InventoryCatalogName"]);
        }

        [Fact]
        public void ValidateChecksTheFormWithoutSavingAndPendingCategoryAddsMustBeNew()
        {
            // Validate reports each bad field without saving. Even the valid call with 1.00 leaves
            // the stored list price at 329.00.
            var invalid = this.client.Call("CommerceProduct/Validate", "itemId", Tent4P, "currentLanguage", "en-US", "ListPrice", "cheap", "Capacity", "four");
            var valid = this.client.Call("CommerceProduct/Validate", "itemId", Tent4P, "currentLanguage", "en-US", "ListPrice", "1.00");
            // Tent2P is already in Tents, so the batch fails and names only Tent2P in failedAdds;
            // Pack30 alone passes.
            var inCategory = this.client.Call("CommerceMetadata/ValidatePendingCategoryAdds", "id", Tents, "pendingAdds", Tent2P + "|" + Pack30);
            var newToCategory = this.client.Call("CommerceMetadata/ValidatePendingCategoryAdds", "id", Tents, "pendingAdds", Pack30);

            Assert.Equal(new[] { "List Price must be a number.", "Capacity must be a number." }, Values(invalid, "Errors", "ErrorMessage"));
            Assert.Equal("success", valid.Json["Status"]);
            Assert.Equal("329.00", this.client.Call("CommerceSearch/GetItems", "itemIds", Tent4P, "itemType", "Product").Json[0]["listPrice"]);
            Assert.False(inCategory.Json["success"]);
            Assert.Equal(new object[] { Tent2P }, inCategory.Json["failedAdds"]);
            Assert.True(newToCategory.Json["success"]);
        }

        [Fact]
        public void DeleteGoesOnPastAFailureAndCatalogsGoWithTheirItems()
        {
            var catalog = Create(this.client, "CommerceCatalog", CatalogTemplate, CatalogsRoot, "Scrap", "Scrap", "DefaultLanguage", "en-US");
            var category = Create(this.client, "CommerceCategory", CategoryTemplate, catalog, "Old", "Old");
            var first = Create(this.client, "CommerceProduct", GearTemplate, category, "OLD-1", "Old 1");
            var last = Create(this.client, "CommerceProduct", GearTemplate, category, "OLD-2", "Old 2");

            // CatalogsRoot is not a product. Deleting goes on past that failure, so both products
            // around it are removed.
            var deleted = this.client.Call("CommerceProduct/Delete", "itemsToDelete", first + "|" + CatalogsRoot + "|" + last);
            var left = Values(this.client.Call("CommerceSearch/GetCategoryProducts", "id", category), "name");
            // The malformed id fails on its own, and the catalog after it is still deleted,
            // together with its category.
            var catalogs = this.client.Call("CommerceCatalogAction/DeleteCatalogs", "catalogsToDelete", "not-an-id|" + catalog);
            var purged = this.client.Call("CommerceCatalog/PurgeDeletedItems", "catalogName", "Winter");
            // Scrap no longer exists, so purging it answers with a null reference message rather
            // than the completion message.
            var unknown = this.client.Call("CommerceCatalog/PurgeDeletedItems", "catalogName", "Scrap");

            Assert.Equal(new[] { "Delete of Catalogs failed.Catalogs is not a catalog item." }, ((object[])deleted.Json["Errors"]).Cast<string>());
            Assert.Empty(left);
            Assert.StartsWith("Delete of not-an-id catalog failed.", (string)((object[])catalogs.Json["failedCatalogDeletions"]).Single());
            // A deleted item comes back as an empty body.
            Assert.Equal(string.Empty, this.client.Call("CommerceSearch/GetItem", "id", category).Body);
            Assert.DoesNotContain("Scrap", Values(this.client.Call("CommerceSearch/GetCatalogs"), "name"));
            Assert.Equal("The purging of deleted catalog items is complete.", purged.Json["message"]);
            Assert.Equal("Object reference not set to an instance of an object", unknown.Json["message"]);
        }

        private static string[] Values(ShellResponse response, string list, string key)
        {
            // Works like the other Values overload, but reads a named list such as Errors, whose
            // entries carry ErrorMessage or ControlId.
            return ((object[])response.Json[list]).Select(i => (string)((dynamic)i)[key]).ToArray();
        }

        private void Update(string controller, string itemId, params string[] fields)
        {
            // Always posts en-US and overrideChanges, so no lastModified stamp is needed and the
            // save is expected to succeed.
            var answer = this.client.Call(controller + "/Update", new[] { "itemId", itemId, "currentLanguage", "en-US", "overrideChanges", "true" }.Concat(fields).ToArray());
            Assert.StartsWith("success|", (string)answer.Json["Status"]);
        }
    }
}
