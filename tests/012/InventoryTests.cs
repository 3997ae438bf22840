/*
 * Drives the inventory catalog actions and the product and variant stock look-ups over HTTP as
 * signed-in shell users, and checks the JSON or text each action answers. Every test gets the one
 * MerchandisingSite that xUnit shares across the "Merchandising jobs" collection. Catalogs that a
 * test creates or deletes therefore stay changed for the other tests. Within the first test the
 * calls build on each other: Warehouse is created, read, updated, detached and deleted, and later
 * assertions expect the earlier steps to have taken effect.
 */
using System.Net;
using System.Web.Script.Serialization;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// A CMS site of its own for the jobs of 012.9 to 012.15, whose requests change the sample data.
    /// </summary>
    [CollectionDefinition("Merchandising jobs")]
    public class MerchandisingJobsCollection : ICollectionFixture<MerchandisingSite>
    {
    }

    /// <summary>
    /// 012.11 inventory catalogs and 012.12 product and variant stock, through the inventory pipelines.
    /// </summary>
    [Collection("Merchandising jobs")]
    public class InventoryTests
    {
        /// <summary>
        /// Injected by xUnit from the collection fixture; every test class of the collection sees
        /// the same instance.
        /// </summary>
        private readonly MerchandisingSite site;

        public InventoryTests(MerchandisingSite site)
        {
            this.site = site;
        }

        [Fact]
        public void InventoryCatalogsAreCreatedListedUpdatedWithTheirCatalogsAndDeletedButDefault()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            // Create answers a JSON string, so Json yields the plain word. Region is an extra
            // property that the later properties read expects to survive an update that leaves it
            // out.
            Assert.Equal("success", client.Call("CommerceInventory/Create", "InventoryCatalogName", "Warehouse", "InventoryCatalogDescription", "East", "Region", "America").Json);
            // Repeating the name is expected to fail with a text in messages. The empty name on
            // the next line fails validation instead, and its entry is an object carrying
            // ErrorMessage.
            Assert.Equal("The inventory catalog Warehouse already exists.", client.Call("CommerceInventory/Create", "InventoryCatalogName", "Warehouse").Json["messages"][0]);
            Assert.Equal("Name is a required field.", client.Call("CommerceInventory/Create", "InventoryCatalogName", string.Empty).Json["messages"][0]["ErrorMessage"]);
            var list = client.Call("CommerceInventory/GetInventoryCatalogs").Json;
            // Two catalogs: the site's Default plus Warehouse, which is expected at index 1.
            Assert.Equal(2, list["TotalCount"]);
            Assert.Equal("East", list["Items"][1]["description"]);

            // Update answers plain text, hence Body rather than Json; the description becomes West
            // and the product catalog Winter is associated.
            Assert.Equal("success", client.Call("CommerceInventory/Update", "InventoryCatalogName", "Warehouse", "InventoryCatalogDescription", "West", "associatedCatalogs", "Winter").Body);
            // The properties action returns JSON whose value is itself a JSON string, so it is
            // deserialized a second time to reach the fields.
            var properties = new JavaScriptSerializer().DeserializeObject((string)client.Call("CommerceInventory/GetInventoryCatalogProperties", "itemId", "Warehouse").Json) as dynamic;
            var catalogs = client.Call("CommerceInventory/GetProductCatalogsForInventory", "id", "Warehouse").Json;
            Assert.Equal("West", properties["InventoryCatalogDescription"]);
            Assert.Equal("America", properties["Region"]);
            Assert.Equal("Winter", catalogs["Items"][0]["name"]);
            Assert.Equal("Winter Sports", catalogs["Items"][0]["_displayname"]);
            Assert.True(catalogs["Items"][0]["checked"]);
            Assert.Equal(0, catalogs["TotalCount"]);
            // An empty associatedCatalogs detaches Winter from Warehouse; the next line expects
            // Winter back in Default's list.
            Assert.Equal("success", client.Call("CommerceInventory/Update", "InventoryCatalogName", "Warehouse", "associatedCatalogs", string.Empty).Body);
            Assert.Equal("Winter", client.Call("CommerceInventory/GetProductCatalogsForInventory", "id", "Default").Json["Items"][1]["name"]);
            // Updating an unknown catalog is expected to give status failed with a single message
            // rather than an error response.
            var gone = client.Call("CommerceInventory/Update", "InventoryCatalogName", "Nowhere", "InventoryCatalogDescription", "North", "associatedCatalogs", string.Empty).Json;
            Assert.Equal("failed", gone["status"]);
            Assert.Equal(new object[] { "The inventory catalog Nowhere does not exist." }, gone["messages"]);

            // Names are separated by '|' and each is handled on its own: Warehouse is deleted,
            // while Default is refused and Nowhere fails, each adding one message in that order.
            var deletion = client.Call("CommerceInventory/DeleteInventoryCatalogs", "deletedInventoryCatalogs", "Default|Warehouse|Nowhere").Json;
            Assert.Equal(new object[] { "The default inventory catalog cannot be deleted.", "Delete of Nowhere inventory catalog failed." }, deletion["messages"]);
            Assert.Equal("Default", client.Call("CommerceInventory/GetInventoryCatalogs").Json["Items"][0]["name"]);
            Assert.Equal(1, client.Call("CommerceInventory/GetInventoryCatalogs").Json["TotalCount"]);
        }

        [Fact]
        public void InventoryActionsNeedAnInventoryRoleOrAnAdministrator()
        {
            var author = this.site.SignIn(@"sitecore\author", "author");
            var admin = this.site.SignIn(@"sitecore\admin", "admin");

            // Every action is posted with both itemId and id, so each receives the argument it
            // reads and only the role check decides the outcome.
            foreach (var action in new[] { "GetInventoryCatalogs", "GetInventoryCatalogProperties", "DeleteInventoryCatalogs", "GetProductCatalogsForInventory", "Update", "Create" })
            {
                var refused = author.Call("CommerceInventory/" + action, "itemId", "Default", "id", "Default");
                // A refused user gets a 500 whose body carries the authorization message.
                Assert.Equal(HttpStatusCode.InternalServerError, refused.Status);
                Assert.Contains("The current user is not authorized for inventory catalogs.", refused.Body);
            }

            // The administrator passes the same check without holding an inventory role.
            Assert.Equal(1, admin.Call("CommerceInventory/GetInventoryCatalogs").Json["ResultCount"]);
        }

        [Fact]
        public void StockOfProductsAndVariantsComesFromTheirSkuInTheCatalogsInventoryCatalog()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            var product = client.Call("CommerceProduct/GetInventoryDetailsForProduct", "id", "{220C3F55-EB71-4902-BCE4-274C22016A53}").Json;
            // This product has no SKU, so its response is kept whole to check for an empty body.
            var noSku = client.Call("CommerceProduct/GetInventoryDetailsForProduct", "id", "{B6F50CE8-832C-4AC6-896A-130A69BA3BFE}");
            var variant = client.Call("CommerceVariant/GetInventoryDetailsForVariant", "id", "{F11D349B-C086-42F4-8EC6-C6E6AD6ABB6C}").Json;
            var variantWithoutSku = client.Call("CommerceVariant/GetInventoryDetailsForVariant", "id", "{BBBE673B-BA17-444C-A2A0-9D97BB8A4A8C}").Json;

            Assert.Equal("Default", product["InventoryCatalogName"]);
            Assert.Equal("InStock", product["InventoryStatus"]);
            Assert.Equal(12, product["OnHandQuantity"]);
            Assert.True(product["Backorderable"]);
            Assert.Equal(5, product["BackorderLimit"]);
            Assert.Equal("20240601T000000", product["BackorderAvailabilityDate"]);
            Assert.Equal("20240110", product["LastModified"]);
            Assert.Equal(string.Empty, noSku.Body);
            Assert.Equal("PreOrderable", variant["InventoryStatus"]);
            Assert.True(variant["PreOrderable"]);
            Assert.Equal(3, variant["PreOrderedQuantity"]);
            Assert.Equal("20240415T000000", variant["PreOrderAvailabilityDate"]);
            // The variant taken as lacking its own SKU is still expected to report Default,
            // InStock and zero on hand.
            Assert.Equal("Default", variantWithoutSku["InventoryCatalogName"]);
            Assert.Equal("InStock", variantWithoutSku["InventoryStatus"]);
            Assert.Equal(0, variantWithoutSku["OnHandQuantity"]);
        }
    }
}
