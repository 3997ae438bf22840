/*
 * Runs the data exchange batch that extracts a back-office catalog to XML, then checks the file,
 * the log and the sync history stored on the endpoint item. The class fixture points the extract
 * and archive folder items at a fresh temporary folder, runs the same batch twice and snapshots
 * the log and endpoint fields after each run; the tests expect the first run to be full and the
 * second incremental. Most tests read those snapshots and the parsed full extract, and the fixture
 * deletes the temporary folder once they are done. A few tests run a batch or set shared items
 * themselves, and the connection string theory exercises the manager alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DataExchange.Commerce.Plugins;
using DataExchange.Commerce.Utilities;
using DataExchange.Providers.DynamicsRetail.Plugins.Managers;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.DataExchange.Runners;
using Xunit;

namespace Tests.DataExchange
{
    /// <summary>
    /// As the example's batch command: the sample catalog extract batch run twice through the batch runner, with its
    /// extract and archive folders pointed at a temporary folder; the endpoint item's fields are kept after each run.
    /// </summary>
    public sealed class CatalogExtractBatchRuns : IDisposable
    {
        /// <summary>
        /// The endpoint item holding the sync history (token, status, type, time and last file);
        /// read by the fixture and changed by the default channel test.
        /// </summary>
        public const string Endpoint = "{167512AD-7451-4FC0-9B5D-8F556397BA52}";

        /// <summary>
        /// Unique per fixture instance so runs never see files from earlier runs; removed in
        /// Dispose together with everything under it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "data-exchange-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Order matters: the folder fields are set before either run, and the endpoint's fields
        /// are copied between the runs because the second run overwrites them.
        /// </summary>
        public CatalogExtractBatchRuns()
        {
            Get("{DEE4E8EF-C4ED-46E8-877F-52C2DF641258}")["RootPath"] = this.ExtractFolder;
            Get("{851F2ADC-FA3F-41D0-B81C-27F7D9F1F226}")["RootPath"] = this.ArchiveFolder;
            var batch = new Guid("{F454F658-B6AD-4DC2-B7F4-4D9E05EDC940}");
            // Logger.Entries holds level-prefixed lines such as INFO, WARN and ERROR, which the
            // tests match as whole strings or by prefix.
            this.FullLog = PipelineBatchRunner.Run(batch).Logger.Entries;
            this.FullHistory = Fields(Get(Endpoint));
            this.IncrementalLog = PipelineBatchRunner.Run(batch).Logger.Entries;
            this.IncrementalHistory = Fields(Get(Endpoint));
            // The full extract is loaded from the path the first run recorded, which the first
            // test shows is its archived copy.
            this.Full = XDocument.Load(this.FullHistory["LastSynchronizedFile"]);
        }

        public string ExtractFolder => Path.Combine(this.folder, "extract");

        public string ArchiveFolder => Path.Combine(this.folder, "archive");

        public List<string> FullLog { get; }

        public List<string> IncrementalLog { get; }

        public Dictionary<string, string> FullHistory { get; }

        public Dictionary<string, string> IncrementalHistory { get; }

        public XDocument Full { get; }

        public static Item Get(string id)
        {
            return Factory.GetDatabase("master").GetItem(id);
        }

        public static Dictionary<string, string> Fields(Item item)
        {
            // A snapshot by field name, so later writes to the item leave it unchanged.
            return item.FieldNames.ToDictionary(n => n, n => item[n]);
        }

        public XElement Product(string id)
        {
            // Single makes a missing or repeated product id fail the calling test.
            return this.Full.Descendants("Product").Single(p => (string)p.Attribute("Id") == id);
        }

        public void Dispose()
        {
            // The recursive delete also removes the default-extract and default-archive folders
            // that the blank channel test creates under the same folder.
            Directory.Delete(this.folder, true);
        }
    }

    /// <summary>
    /// Shares the named xUnit collection, so these tests don't run in parallel with the other
    /// classes in it.
    /// </summary>
    [Collection("Item web service")]
    public class CatalogExtractTests : IClassFixture<CatalogExtractBatchRuns>
    {
        private readonly CatalogExtractBatchRuns runs;

        public CatalogExtractTests(CatalogExtractBatchRuns runs)
        {
            this.runs = runs;
        }

        /// <summary>
        /// A missing attribute gives null in the result rather than throwing.
        /// </summary>
        private static string[] Values(IEnumerable<XElement> elements, string attribute)
        {
            return elements.Select(e => (string)e.Attribute(attribute)).ToArray();
        }

        [Fact]
        public void FirstRunRendersTheFullExtractArchivesItAndRecordsTheSyncTokenSoTheSecondRunIsIncremental()
        {
            // Sorted by name, Full comes before Incremental, so the first entry is the first run's
            // archive.
            var archived = Directory.GetFiles(this.runs.ArchiveFolder).Select(Path.GetFileName).OrderBy(n => n).ToArray();
            var extracted = Directory.GetFiles(this.runs.ExtractFolder);

            Assert.Equal(2, archived.Length);
            Assert.Matches(@"^5637144592_Full_\d{8}_\d{6}\.xml$", archived[0]);
            Assert.Matches(@"^5637144592_Incremental_\d{8}_\d{6}\.xml$", archived[1]);
            // Only one file remains in the extract folder, named as the incremental archive.
            Assert.Equal(archived[1], Path.GetFileName(Assert.Single(extracted)));
            // The extract starts with the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(extracted[0]).Take(2));
            Assert.Equal(Path.Combine(this.runs.ArchiveFolder, archived[0]), this.runs.FullHistory["LastSynchronizedFile"]);
            Assert.Equal(new[] { "Full", "Processed" }, new[] { this.runs.FullHistory["LastSynchronizationType"], this.runs.FullHistory["LastSynchronizationStatus"] });
            Assert.Equal(new[] { "Incremental", "Processed" }, new[] { this.runs.IncrementalHistory["LastSynchronizationType"], this.runs.IncrementalHistory["LastSynchronizationStatus"] });
            // LastSynchronized is eight date digits, T, six time digits and Z.
            Assert.Matches(@"^\d{8}T\d{6}Z$", this.runs.FullHistory["LastSynchronized"]);
            Assert.NotEmpty(this.runs.FullHistory["SyncToken"]);
            // Each run stores a token of its own rather than keeping the earlier one.
            Assert.NotEqual(this.runs.FullHistory["SyncToken"], this.runs.IncrementalHistory["SyncToken"]);
            Assert.Contains("INFO Channel '5637144592' has been synchronized. Using template 'DataExchange_Catalog_Incremental'.", this.runs.IncrementalLog);
            // Nothing changed between the runs, so the incremental extract lists no products.
            Assert.Empty(XDocument.Load(extracted[0]).Descendants("Product"));
            Assert.DoesNotContain(this.runs.FullLog.Concat(this.runs.IncrementalLog), e => e.StartsWith("ERROR"));
        }

        [Fact]
        public void ChannelConfigurationAndOnlineChannelGoOntoTheChannel()
        {
            // Channel settings are attributes of the root element.
            var channel = this.runs.Full.Root;

            Assert.Equal(
                new[] { "Full", "5637144592", "Fabrikam online store", "en-us", "en-US,de-DE", "USD", "US", "5637145400", "Published", "C0001" },
                new[] { "ExportType", "Channel", "Name", "DefaultLanguage", "Languages", "Currencies", "CountryRegion", "CategoryHierarchy", "PublishStatus", "DefaultCustomerAccount" }.Select(a => (string)channel.Attribute(a)));
        }

        [Fact]
        public void CatalogsGetCleanedNamesAndNameBasedIds()
        {
            var catalogs = this.runs.Full.Descendants("Catalog").ToList();

            Assert.Equal(new[] { "Fabrikam Base Catalog", "Outlet Sale" }, Values(catalogs, "Name"));
            // A catalog's ExternalId is GuidUtility.Create with version argument 5 over the
            // channel id and the catalog id joined by a backslash, so the expected value is
            // computed the same way.
            Assert.Equal(GuidUtility.Create(GuidUtility.GuidNamespace, @"5637144592\1", 5).ToString(), (string)catalogs[0].Attribute("ExternalId"));
            Assert.Equal(new[] { "2031-04-09T00:00:00", "USD", "lbs" }, new[] { "EndDate", "Currency", "WeightMeasuringUnits" }.Select(a => (string)catalogs[0].Attribute(a)));
        }

        [Fact]
        public void CategoriesHangUnderDepartmentsWithTranslationsAndImageItemIds()
        {
            var categories = this.runs.Full.Descendants("Category").ToList();
            var accessories = categories[2];

            // Traced from both lists: Departments is the root with an empty parent, 5637145402 and
            // 5637145403 sit under 5637145401, and 5637145401 and 5637145404 sit under
            // Departments.
            Assert.Equal(new[] { "Departments", "5637145401", "5637145402", "5637145403", "5637145404" }, Values(categories, "Id"));
            Assert.Equal(new[] { "", "Departments", "5637145401", "5637145401", "Departments" }, Values(categories, "Parent"));
            // Category ids use the name and id joined by a slash, under the same namespace as
            // catalogs.
            Assert.Equal(GuidUtility.Create(GuidUtility.GuidNamespace, "Accessories/5637145402", 5).ToString(), (string)accessories.Attribute("ExternalId"));
            // One DisplayName per language, the second being empty here.
            Assert.Equal(new[] { "Belts & scarves", "" }, accessories.Elements("DisplayName").Select(n => n.Value));
            Assert.Equal("{45abf51c-d39d-45c9-8a57-c13e7eb11fd8}", (string)accessories.Attribute("Images"));
            Assert.Equal("{61f3b4aa-72f2-4e7d-b307-24ff26241909}", (string)categories[1].Attribute("Images"));
        }

        [Fact]
        public void CategoryNamesAreEscapedSoTheFullExtractParses()
        {
            // The ampersand must have been escaped in the file, or loading it in the fixture would
            // have failed; once parsed it reads back as a plain ampersand.
            Assert.Equal("Gifts & Cards", (string)this.runs.Full.Descendants("Category").Last().Attribute("Name"));
        }

        [Fact]
        public void AttributesAreMatchedToTheDefinitionsAndTheUnmatchedPropertiesAdded()
        {
            var attributes = this.runs.Full.Descendants("Attribute").ToList();

            // Attributes come in this order; ItemId alone is pre-existing and maps to ItemNumber,
            // while Color, Size and VariantImages are flagged as variant attributes.
            Assert.Equal(new[] { "Brand", "ItemId", "Color", "Size", "VariantImages" }, Values(attributes, "Name"));
            Assert.Equal(new[] { "False", "True", "False", "False", "False" }, Values(attributes, "IsPreExisting"));
            Assert.Equal(new[] { "False", "False", "True", "True", "True" }, Values(attributes, "IsVariant"));
            Assert.Equal("ItemNumber", (string)attributes[1].Attribute("MapTo"));
            Assert.Equal(new[] { "Brand", "Marke" }, attributes[0].Elements("DisplayName").Select(n => n.Value));
        }

        [Fact]
        public void ChangedProductsCarryPricesPropertiesPerLanguageVariantsKitsAndRelationships()
        {
            var belt = this.runs.Product("22565421001");
            var shoes = this.runs.Product("22565421002");
            var kit = this.runs.Product("22565421005");
            // Reads the Value of the single Property element with the given Name under a language
            // or variant element.
            Func<XElement, string, string> property = (parent, name) => (string)parent.Elements("Property").Single(p => (string)p.Attribute("Name") == name).Attribute("Value");

            // Categories lists the chain from the leaf up: 5637145402, its parent 5637145401, then
            // Departments, matching the parents traced in the category test.
            Assert.Equal(new[] { "CommerceProduct", "Add", "50.00", "45.12", "True", "5637145402|5637145401|Departments" }, new[] { "Definition", "Action", "ListPrice", "AdjustedPrice", "OnSale", "Categories" }.Select(a => (string)belt.Attribute(a)));
            Assert.Equal("Fabrikam", property(belt.Element("Language"), "Brand"));
            // The de-DE language element carries its own Brand value, distinct from the first
            // language's.
            Assert.Equal("[Fabrikam]", property(belt.Elements("Language").Single(l => (string)l.Attribute("Name") == "de-DE"), "Brand"));
            // Properties without a matching attribute are packed into one property as Name=Value.
            Assert.Equal("Weight=0.3", property(belt.Element("Language"), "DynamicsProductProperties"));
            // The shoes are a product master whose related category is 5637145404, with two
            // variants.
            Assert.Equal(new[] { "CommerceProductMaster", "5637145404" }, new[] { (string)shoes.Attribute("Definition"), (string)shoes.Attribute("RelatedCategories") });
            Assert.Equal(new[] { "22565421021", "22565421022" }, Values(shoes.Elements("Variant"), "Id"));
            Assert.Equal("43", property(shoes.Elements("Variant").Last().Element("Language"), "Size"));
            // A kit records its composition in one pipe-separated KitComposition attribute.
            Assert.Equal(new[] { "CommerceProductKit", "22565421001:22565421008|22565421003" }, new[] { (string)kit.Attribute("Definition"), (string)kit.Attribute("KitComposition") });
            // A product in no category is left out of the extract, with a warning in the log.
            Assert.DoesNotContain(this.runs.Full.Descendants("Product"), p => (string)p.Attribute("Id") == "22565421007");
            Assert.Contains("WARN Product Fabric swatch in Catalog 1 is not associated to a category. Product will not be synchronized to Sitecore", this.runs.FullLog);
            // Relationships leaving the belt, in file order; the channel product relationship has
            // an empty target.
            Assert.Equal(
                new[] { "ParentCatalog:1", "Accessory:22565421003", "Linked:22565421002", "ChannelProduct:" },
                this.runs.Full.Descendants("Relationship").Where(r => (string)r.Attribute("From") == "22565421001").Select(r => (string)r.Attribute("Name") + ":" + (string)r.Attribute("To")));
        }

        [Fact]
        public void DeletedProductsAreMarkedOrAddedAsPlaceholders()
        {
            var changedThenDeleted = this.runs.Product("22565421008");
            var placeholder = this.runs.Product("22565421099");

            // A product changed and later deleted keeps its definition and is marked for deletion.
            Assert.Equal(new[] { "Delete", "CommerceProduct" }, new[] { (string)changedThenDeleted.Attribute("Action"), (string)changedThenDeleted.Attribute("Definition") });
            // A deleted product with no changes becomes a placeholder with the empty GUID as
            // ExternalId and no definition.
            Assert.Equal(new[] { "Delete", Guid.Empty.ToString(), "" }, new[] { "Action", "ExternalId", "Definition" }.Select(a => (string)placeholder.Attribute(a)));
        }

        [Fact]
        public void ImageNamesBecomeImageItemIdsAndTheDefaultImageWhereNoneIsFound()
        {
            const string DefaultImage = "{6B342AE9-AEFA-458B-9428-ED5526FA03C3}";
            var shoes = this.runs.Product("22565421002");

            // Image names resolve to item ids; the belt's detail image is not found, so it is
            // logged and only the found image's id remains.
            Assert.Equal("{56f445d3-aaa6-49ff-935e-b0b30c9c2b60}", (string)this.runs.Product("22565421001").Attribute("Images"));
            Assert.Contains("WARN Missing image 'belt_detail'", this.runs.FullLog);
            // Several images are joined with a pipe; the first variant finds none and gets the
            // default image, as does the kit.
            Assert.Equal("{a9975556-4dcd-484a-922c-2d20b7ea6c43}|{b19b5f1c-0758-4428-9fb1-4fa37ed31b8e}", (string)shoes.Attribute("Images"));
            Assert.Equal(new[] { DefaultImage, "{a9975556-4dcd-484a-922c-2d20b7ea6c43}" }, Values(shoes.Elements("Variant"), "Images"));
            Assert.Equal(DefaultImage, (string)this.runs.Product("22565421005").Attribute("Images"));
            // Categories get no default image: the last category's Images is empty.
            Assert.Equal("", (string)this.runs.Full.Descendants("Category").Last().Attribute("Images"));
        }

        [Fact]
        public void BlankEndpointFieldsAreWarnedAndAStepWithoutSettingsFailsTheRunWhichIsRecordedFailed()
        {
            // A separate batch whose endpoint has blank fields.
            var log = PipelineBatchRunner.Run(new Guid("{C3D93C8F-9223-4C40-8959-368D5B40AD5A}")).Logger.Entries;
            var history = CatalogExtractBatchRuns.Fields(CatalogExtractBatchRuns.Get("{B633A215-9362-4808-9B29-6FEF98BE759E}"));

            // Each blank field is warned by its display name, and the run goes on until the step
            // without settings fails.
            foreach (var field in new[] { "Database Name", "Port", "Server", "User Name", "Password", "Channel ID" })
                Assert.Contains("WARN 'Unconfigured Back Office' is missing '" + field + "' configuration", log);
            Assert.Contains("ERROR Settings for step 'Extract Catalogs' were not found", log);
            // The failure is recorded on that endpoint as a full run with no token.
            Assert.Equal(new[] { "Failed", "Full", "" }, new[] { history["LastSynchronizationStatus"], history["LastSynchronizationType"], history["SyncToken"] });
        }

        [Fact]
        public void ABlankChannelIdRunsTheBatchOnTheDefaultChannel()
        {
            // The fixture's temporary folder, so Dispose also removes what this test creates.
            var folder = Path.GetDirectoryName(this.runs.ExtractFolder);
            var endpoint = CatalogExtractBatchRuns.Get(CatalogExtractBatchRuns.Endpoint);
            // Fresh folders keep this run's files out of the ones the first test counts, whatever
            // order the tests run in.
            CatalogExtractBatchRuns.Get("{DEE4E8EF-C4ED-46E8-877F-52C2DF641258}")["RootPath"] = Path.Combine(folder, "default-extract");
            CatalogExtractBatchRuns.Get("{851F2ADC-FA3F-41D0-B81C-27F7D9F1F226}")["RootPath"] = Path.Combine(folder, "default-archive");
            // The token is blanked together with the channel and the run is expected to be full;
            // the fixture's history snapshots are copies, so they are unaffected.
            endpoint["ChannelId"] = endpoint["SyncToken"] = string.Empty;

            var log = PipelineBatchRunner.Run(new Guid("{F454F658-B6AD-4DC2-B7F4-4D9E05EDC940}")).Logger.Entries;

            Assert.DoesNotContain(log, e => e.StartsWith("ERROR"));
            Assert.Equal("Processed", endpoint["LastSynchronizationStatus"]);
            // The archived file is still named with the same channel number as the fixture's runs.
            Assert.Matches(@"^5637144592_Full_\d{8}_\d{6}\.xml$", Path.GetFileName(endpoint["LastSynchronizedFile"]));
        }

        /// <summary>
        /// The connection string that the manager hands to the runtime.
        /// </summary>
        private class ConnectionStringOf : DynamicsCrtManager
        {
            /// <summary>
            /// The channel id is fixed; only the database settings vary.
            /// </summary>
            public ConnectionStringOf(DatabaseSettings settings)
                : base(settings, "5637144592")
            {
            }

            /// <summary>
            /// Exposes the manager's protected connection string builder to the theory.
            /// </summary>
            public string Value => this.GetConnectionString();
        }

        /// <summary>
        /// Empty and null ports both leave the port out, and trusted sign-in replaces the user id
        /// and password.
        /// </summary>
        [Theory]
        [InlineData("1433", false, "Server=db,1433;Database=Retail;User Id=crt;Password=pw")]
        [InlineData("", false, "Server=db;Database=Retail;User Id=crt;Password=pw")]
        [InlineData("1433", true, "Server=db,1433;Database=Retail;Trusted_Connection=Yes")]
        [InlineData(null, true, "Server=db;Database=Retail;Trusted_Connection=Yes")]
        public void ConnectionStringHasThePortWhenGivenAndSignsInTrustedOrWithUserAndPassword(string port, bool trusted, string expected)
        {
            // UserName and Password are set in every case, so the trusted rows show they are
            // dropped when IsTrusted is true.
            var settings = new DatabaseSettings("Retail") { Server = "db", Port = port, UserName = "crt", Password = "pw", IsTrusted = trusted };

            Assert.Equal(expected, new ConnectionStringOf(settings).Value);
        }
    }
}
