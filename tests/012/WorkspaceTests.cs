/*
 * Exercises the workspace actions that keep per-user state in the profile: the clipboard of items,
 * the product, variant and relationship grids, the column sets, and SaveWorkspace. Both tests sign
 * in as sitecore\admin and pin commerceLang to en-US. Reads that follow a save or a column change
 * expect what the earlier call stored, so the steps within a test must keep their order.
 * SaveWorkspace takes a JSON body, so it has its own request helper beside ShellClient's form
 * posts.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.14 the workspace: clipboard and column sets in the user's profile, columns, variants, relationships and
    /// SaveWorkspace; as sitecore\admin, whose profile no other test uses.
    /// </summary>
    [Collection("Merchandising jobs")]
    public class WorkspaceTests
    {
        /// <summary>
        /// Passed as controlFolder to every grid and column read.
        /// </summary>
        private const string ControlFolder = "{338C79C9-EC5F-4AD9-8B4F-8CC1ED117EB4}";

        private const string TwoPersonTent = "{3A7DEE59-7857-4495-AAC6-EB609C4CC83C}";

        private const string FourPersonTent = "{220C3F55-EB71-4902-BCE4-274C22016A53}";

        private const string GiftCard = "{B6F50CE8-832C-4AC6-896A-130A69BA3BFE}";

        private readonly MerchandisingSite site;

        public WorkspaceTests(MerchandisingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Posts the items as JSON under one en-US entry; items is spliced verbatim into the
        /// ItemsToUpdate array, so it must be comma-separated JSON objects. A new HttpClient shares
        /// the client's CookieContainer, which keeps the signed-in session, and sends the sign-in
        /// form token in the header. Only the deserialized body is returned; the status code is
        /// dropped.
        /// </summary>
        private dynamic SaveWorkspace(ShellClient client, string items)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, this.site.Site.BaseUrl + MerchandisingSite.Merchandising + "Workspace/SaveWorkspace")
            {
                Content = new StringContent("{\"ItemsToSaveByLanguage\":[{\"Language\":\"en-US\",\"ItemsToUpdate\":[" + items + "]}]}", Encoding.UTF8, "application/json"),
            };
            request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            request.Headers.Add("X-RequestVerificationToken", client.FormToken);
            var response = new HttpClient(new HttpClientHandler { CookieContainer = client.Cookies }).SendAsync(request).Result;
            return new ShellResponse { Body = response.Content.ReadAsStringAsync().Result }.Json;
        }

        [Fact]
        public void ClipboardAndItsGridAreKeptInTheProfileBetweenRequestsAndSaved()
        {
            var client = this.site.SignIn(@"sitecore\admin", "admin");
            client.Cookies.Add(new Cookie("commerceLang", "en-US", "/", "127.0.0.1"));

            // Four ids joined by '|' are added, and removing one on the next line leaves three.
            Assert.Equal(4, client.Call("Workspace/AddItems", "items", string.Join("|", TwoPersonTent, FourPersonTent, GiftCard, "{09A53AF4-A984-428A-9CAD-492D0245A7E8}")).Json["totalItemCount"]);
            Assert.Equal(3, client.Call("Workspace/RemoveItems", "items", GiftCard).Json["totalItemCount"]);
            // A second sign-in as the same user starts a new cookie jar yet still sees three
            // items, so the clipboard lives in the user's profile and not in the session.
            Assert.Equal(3, this.site.SignIn(@"sitecore\admin", "admin").Call("Workspace/GetTotalCount").Json["totalCount"]);
            Assert.Equal(new object[] { "en-US", "fr-FR" }, ((object[])client.Call("Workspace/GetWorkspaceLanguages", "itemType", "Category").Json["Items"]).Select(l => ((dynamic)l)["language"]).ToArray());
            // Only two of the three clipboard items are products; the first row's fields are
            // compared in a fixed order as display strings.
            var products = client.Call("Workspace/GetItems", "itemType", "Product", "controlFolder", ControlFolder).Json["Items"];
            Assert.Equal(2, products.Length);
            Assert.Equal(new object[] { "TENT-2P", "Two-Person Tent", "Outdoor", "199.00", "Trailhead", "A light dome tent for two." }, new[] { products[0]["Name"], products[0]["__Display name"], products[0]["CatalogName"], products[0]["ListPrice"], products[0]["Brand"], products[0]["Description"] });
            Assert.True(products[0]["_IsProductFamily"]);
            var variants = client.Call("Workspace/GetVariantsForProduct", "id", TwoPersonTent, "workspaceName", "Default", "controlFolder", ControlFolder).Json["Items"];
            Assert.Equal(new object[] { "TENT-2P-GRN", "199.00", "TENT-2P-RED", "209.00" }, new[] { variants[0]["Name"], variants[0]["ListPrice"], variants[1]["Name"], variants[1]["ListPrice"] });
            // AllColumns qualifies a field label with its template name and leaves out ChildRanks
            // and Discount.
            var all = client.Call("Workspace/AllColumns").Json["Items"];
            Assert.Contains("Season (Outdoor Category)", ((object[])all).Select(c => ((dynamic)c)["DisplayName"]));
            Assert.DoesNotContain("ChildRanks", ((object[])all).Select(c => ((dynamic)c)["Name"]));
            Assert.DoesNotContain("Discount", ((object[])all).Select(c => ((dynamic)c)["Name"]));

            // Expects Status failure and three messages, keyed first by language and then by item
            // id, in the order shown.
            var invalid = this.SaveWorkspace(client, "{\"ItemId\":\"" + FourPersonTent + "\",\"Fields\":[{\"FieldIdentifier\":\"ListPrice\",\"FieldValue\":\"cheap\"},{\"FieldIdentifier\":\"{00000000-0000-0000-0000-000000000000}\",\"FieldValue\":\" \"},{\"FieldIdentifier\":\"__Renderings\",\"FieldValue\":\"<r />\"}]}");
            Assert.Equal("failure", invalid["Status"]);
            Assert.Equal(new object[] { "A field was not updated because it could not be found.", "Name is a required field.", "List Price must be a number." }, ((object[])invalid["Errors"]["en-US"][FourPersonTent]).Select(e => ((dynamic)e)["ErrorMessage"]).ToArray());
            // One save with three kinds of change: fields of a product, a variant edited through
            // its product's EditVariants, and a one-way CrossSell relationship of rank 2 created
            // from the gift card.
            var saved = this.SaveWorkspace(client, "{\"ItemId\":\"" + FourPersonTent + "\",\"Fields\":[{\"FieldIdentifier\":\"ListPrice\",\"FieldValue\":\"299.00\"},{\"FieldIdentifier\":\"{B5E02AD9-D56F-4C41-A065-A133DB87BDEB}\",\"FieldValue\":\"Family Tent\"}]},"
                + "{\"ItemId\":\"" + TwoPersonTent + "\",\"EditVariants\":[{\"ItemId\":\"{BBBE673B-BA17-444C-A2A0-9D97BB8A4A8C}\",\"Fields\":[{\"FieldIdentifier\":\"ListPrice\",\"FieldValue\":\"215.00\"}]}]},"
                + "{\"ItemId\":\"" + GiftCard + "\",\"CreateRelationships\":[{\"ItemId\":\"" + GiftCard + "\",\"TargetItemId\":\"{142E322C-C6C2-48EF-868B-0101F730B2BA}\",\"RelationshipName\":\"CrossSell\",\"Description\":\"Pack it\",\"Rank\":2,\"IsReciprocal\":\"One-way\"}]}");
            Assert.Equal("success", saved["Status"]);
            // Read back after the save: the second product row shows the new price, and the field
            // id set above shows up as its __Display name.
            products = client.Call("Workspace/GetItems", "itemType", "Product", "controlFolder", ControlFolder).Json["Items"];
            Assert.Equal(new object[] { "Family Tent", "299.00" }, new[] { products[1]["__Display name"], products[1]["ListPrice"] });
            Assert.Equal("215.00", client.Call("Workspace/GetVariantsForProduct", "id", TwoPersonTent, "workspaceName", "Default", "controlFolder", ControlFolder).Json["Items"][1]["ListPrice"]);
            // The relationship row carries the target item's display name and the rank as a
            // number.
            var relationship = client.Call("Workspace/GetRelationships", "id", GiftCard, "workspaceName", "Default", "entityType", "Relationship", "controlFolder", ControlFolder).Json["Items"][0];
            Assert.Equal(new object[] { "CrossSell", "Pack it", "Daypack 30 l", 2 }, new[] { relationship["RelationshipName"], relationship["RelationshipDescription"], relationship["__Display name"], relationship["Rank"] });
        }

        [Fact]
        public void ColumnSetsAreParsedAsFieldAndCollapsedPairs()
        {
            var client = this.site.SignIn(@"sitecore\admin", "admin");
            client.Cookies.Add(new Cookie("commerceLang", "en-US", "/", "127.0.0.1"));

            // Before any column set is saved for Variant, the picker lists three default columns.
            var defaults = client.Call("Workspace/GetWorkspaceColumnsForPicker", "workspaceName", "Columns", "entityType", "Variant").Json;
            Assert.Equal(new object[] { "Name", "Display Name", "List Price" }, ((object[])defaults).Select(c => ((dynamic)c)["DisplayName"]).ToArray());
            // A column set is ';'-separated pairs of a field id or name and a True/False collapsed
            // flag.
            client.Call("Workspace/SaveWorkspaceColumns", "workspaceName", "Columns", "entityType", "Product",
                "columns", "{00000000-0000-0000-0000-000000000000},True;{9EB95C6A-189D-4A5C-8152-78E1E79E402E},False;{B5E02AD9-D56F-4C41-A065-A133DB87BDEB},True;Description,True;{5A0C8F6E-2B1D-4E7A-9C3F-0D8B6E4A2C71},True");

            // The grid columns begin with the link-to-item column, the display-name field id comes
            // back as __Display name, and the fifth pair appears neither here nor in the picker.
            var columns = client.Call("Workspace/GetWorkspaceColumns", "workspaceName", "Columns", "entityType", "Product", "controlFolder", ControlFolder).Json;
            Assert.Equal(new object[] { "link-to-item", "{00000000-0000-0000-0000-000000000000}", "{9EB95C6A-189D-4A5C-8152-78E1E79E402E}", "__Display name", "Description" }, ((object[])columns).Select(c => ((dynamic)c)["id"]).ToArray());
            Assert.Equal(new object[] { "LinkToItem", "Name", "List Price (Tent)", "Display Name", "Description" }, ((object[])columns).Select(c => ((dynamic)c)["name"]).ToArray());
            // The list price column, third here, gets the float editor.
            Assert.Equal("Slick.Editors.Float", columns[2]["format"]);
            // The picker leaves out the link column and lists the rest by display name.
            var picker = client.Call("Workspace/GetWorkspaceColumnsForPicker", "workspaceName", "Columns", "entityType", "Product").Json;
            Assert.Equal(new object[] { "Name", "List Price (Tent)", "Display Name", "Description" }, ((object[])picker).Select(c => ((dynamic)c)["DisplayName"]).ToArray());

            // A set without the ',flag' part is stored without complaint; the error only surfaces
            // on the read, as a 500.
            client.Call("Workspace/SaveWorkspaceColumns", "workspaceName", "Columns", "entityType", "Category", "columns", "{B5E02AD9-D56F-4C41-A065-A133DB87BDEB}");
            var malformed = client.Call("Workspace/GetWorkspaceColumns", "workspaceName", "Columns", "entityType", "Category", "controlFolder", ControlFolder);
            Assert.Equal(HttpStatusCode.InternalServerError, malformed.Status);
            Assert.Contains("The format of the column string is incorrect.", malformed.Body);
        }
    }
}
