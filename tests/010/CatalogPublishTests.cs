/*
 * Sets up catalog publishing once per test class and then checks what it left behind. The
 * fixture's field initializer starts the served item web service. Its constructor then points two
 * endpoint items at temporary folders and runs named route requests in a fixed order: a publish, a
 * category added by hand, a second publish, two requests whose steps get endpoints of the wrong
 * type, and an import of the extract that BrokenExtract writes, with standard error captured.
 * Values that later runs would change are read between runs and kept on the fixture. The tests
 * only read histories, files and items, so they can run in any order.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Processors;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Processors;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Tests.Routing;
using Xunit;

namespace Tests.Publishing.Processors
{
    /// <summary>
    /// Puts an extract that the catalog server cannot apply where the render step puts its file: line 4 names a
    /// definition that does not exist.
    /// </summary>
    public class BrokenExtract : BaseProcessor
    {
        /// <summary>
        /// Sets both the extract text and its file name on the context, so steps after this one
        /// find the extract on the context as well as on disk. The fixture's folder must already
        /// exist when this runs.
        /// </summary>
        public override void Process(RouteContext routeContext)
        {
            routeContext.RenderedExtract = "<?xml version=\"1.0\" encoding=\"utf-16\"?>\n<MSCommerceCatalogCollection2>\n  <Catalog name=\"Fabrikam Base Catalog\">\n    <Product id=\"22565420000\" Definition=\"NoSuchDefinition\" />\n  </Catalog>\n</MSCommerceCatalogCollection2>";
            routeContext.RenderedFileName = Path.Combine(CatalogPublishRuns.Folder, "broken.xml");
            // Encoding.Unicode writes UTF-16 with a byte order mark, which matches the encoding
            // the XML declaration names.
            File.WriteAllText(routeContext.RenderedFileName, routeContext.RenderedExtract, Encoding.Unicode);
        }
    }
}

namespace Tests.Publishing
{
    /// <summary>
    /// As the example's task command, over the served item web service: the catalog publishing request by name, whose
    /// route runs the per-channel route for channels A (a first, full run) and B (incremental); then, with a category
    /// added to the catalog server that the channel does not hold, once more; then the requests whose steps have the
    /// wrong endpoints, and one importing a broken extract, with the log on standard error kept.
    /// </summary>
    public sealed class CatalogPublishRuns : IDisposable
    {
        /// <summary>
        /// A new GUID per process keeps runs from sharing folders; every working and archive file
        /// lives under it, and Dispose deletes it.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "catalog-publish-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Field initializers run before the constructor body, so the item web service is served
        /// and its scheduled run is done before any request below runs.
        /// </summary>
        private readonly RouteRunnerRun scheduledRun = new RouteRunnerRun();

        public CatalogPublishRuns()
        {
            Directory.CreateDirectory(Folder);
            // Two endpoint items, found by id, get their Root Path moved under the temporary
            // folder; the tests look for rendered files in the working and archive subfolders.
            RouteRunnerRun.Get("{EA6EC42B-5655-4247-B323-C5E3A93E30A7}")["Root Path"] = Path.Combine(Folder, "working");
            RouteRunnerRun.Get("{B2882DEB-B107-4724-AB70-C86023B6E914}")["Root Path"] = Path.Combine(Folder, "archive");
            RouteRunner.GetInstance().RunRouteRequest("Catalog Publish");
            // Read now, before the second publish, so the test sees the catalog as the first full
            // import left it; the test expects this product to be gone.
            this.StaleProductAfterFirstRun = Catalog("22565429999");
            var generated = Factory.GetDatabase("master").GetItem("/sitecore/templates/Commerce/Catalog Generated/GeneralCategory");
            // This category is added outside the channel's data; the second publish is expected to
            // delete it.
            Catalog(null).Add("Discontinued", generated);
            RouteRunner.GetInstance().RunRouteRequest("Catalog Publish");
            // Both requests are expected to fail their endpoint type checks; the tests read the
            // outcome from each request's history.
            RouteRunner.GetInstance().RunRouteRequest("Render To Catalog");
            RouteRunner.GetInstance().RunRouteRequest("Publish To Folder");
            // Standard error is swapped for a StringWriter around the broken import and restored
            // in finally. The captured log then holds only that import, and later output goes back
            // to the real stream even if the request throws.
            var error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                RouteRunner.GetInstance().RunRouteRequest("Broken Import");
            }
            finally
            {
                Console.SetError(error);
            }

            this.BrokenImportLog = log.ToString();
        }

        public Item StaleProductAfterFirstRun { get; private set; }

        public string BrokenImportLog { get; private set; }

        /// <summary>
        /// The catalog server's catalog "Fabrikam Base Catalog", or its entry at that path, in a language.
        /// </summary>
        public static Item Catalog(string path, string language = "en")
        {
            // A null path gives the catalog item itself; otherwise the path is appended after a
            // slash. The language goes through Language.Parse, so callers pass names like de-DE.
            return Factory.GetDatabase("master").GetItem("/sitecore/Commerce/Catalog Management/Catalogs/Fabrikam Base Catalog" + (path == null ? string.Empty : "/" + path), Language.Parse(language));
        }

        public static Item History(string request)
        {
            // Single throws unless the request has exactly one history entry, so only requests the
            // fixture runs once can be read this way.
            return RouteRunnerRun.Get("Route Requests/" + request + "/Request History").Children.Single();
        }

        public void Dispose()
        {
            // Stops the served item web service first, then removes the temporary folder and
            // everything under it.
            this.scheduledRun.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Joins the collection that runs without parallelization, so these HTTPS calls do not overlap
    /// other tests.
    /// </summary>
    [Collection("Item web service")]
    public class CatalogPublishTests : IClassFixture<CatalogPublishRuns>
    {
        private readonly CatalogPublishRuns runs;

        public CatalogPublishTests(CatalogPublishRuns runs)
        {
            this.runs = runs;
        }

        [Fact]
        public void EachChannelIsRenderedArchivedImportedAndModelled()
        {
            // Four channel runs: each of the two publishes runs the per-channel route for A and B.
            // The first entry holds the first archived file.
            var history = RouteRunnerRun.Get("Channel Catalog/Route History").Children.ToList();
            var archived = history[0]["File Name"];
            var belt = CatalogPublishRuns.Catalog("Departments/5637145401/5637145402/22565421001");
            var black = CatalogPublishRuns.Catalog("Departments/5637145401/5637145403/22565421002/22565421021");
            Func<string, Item> model = path => Factory.GetDatabase("master").GetItem("/sitecore/Commerce/Commerce Channels/A/Models/" + path);

            Assert.Equal(new[] { "Full Synchronization", "Incremental Synchronization", "Incremental Synchronization", "Incremental Synchronization" }, history.Select(h => h["SyncType"]));
            Assert.All(history, h => Assert.StartsWith("Route Processed  ", h.Name));
            // Archive names carry the channel's number, the sync type, and a date stamp of eight
            // digits and a time stamp of six.
            Assert.Matches(@"/archive/5637144592_Full_\d{8}_\d{6}\.xml$", archived);
            // FF FE is the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(archived).Take(2));
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-16\"?>", File.ReadAllText(archived));
            // Every channel run leaves one archived file, while the working folder keeps only the
            // file of the last run.
            Assert.Equal(4, Directory.GetFiles(Path.Combine(CatalogPublishRuns.Folder, "archive")).Length);
            Assert.Equal(new[] { Path.GetFileName(history[3]["File Name"]) }, Directory.GetFiles(Path.Combine(CatalogPublishRuns.Folder, "working")).Select(Path.GetFileName));
            // Prices, brand and English display name come from the extract; the German name is
            // read through the de-DE language version of the same item.
            Assert.Equal(new[] { "50.00", "45.12", "Fabrikam", "Brown leather belt" }, new[] { belt["ListPrice"], belt["AdjustedPrice"], belt["Brand"], belt.DisplayName });
            Assert.Equal("Brauner Lederguertel", CatalogPublishRuns.Catalog("Departments/5637145401/5637145402/22565421001", "de-DE").DisplayName);
            Assert.Equal(new[] { "42", "Black" }, new[] { black["Size"], black["Color"] });
            Assert.Equal("string", model("Properties/Brand")["Data Type"]);
            Assert.Equal("1", model("Properties/ListPrice")["BuiltIn"]);
            Assert.NotNull(model("Definitions/CommerceProductMaster/Variants/Color"));
            // The Extensions field is pipe-separated, and only entries that parse as GUIDs are
            // counted, so empty entries do not change the expected two.
            Assert.Equal(2, model("Definitions/CommerceProductMaster")["Extensions"].Split('|').Count(id => Guid.TryParse(id, out _)));
        }

        [Fact]
        public void FullImportReplacesTheCatalogsContentsAndIncrementalImportsKeepWhatTheyDoNotCarry()
        {
            // Captured by the fixture between the two publishes.
            Assert.Null(this.runs.StaleProductAfterFirstRun);
            Assert.NotNull(CatalogPublishRuns.Catalog("Departments/5637145404/22565421005"));
        }

        [Fact]
        public void AVariantsImagesFieldHoldsItsImageItemIdNotTheBackOfficesPath()
        {
            Assert.Equal("{DEFAULT}", CatalogPublishRuns.Catalog("Departments/5637145401/5637145403/22565421002/22565421022")["Variant_Images"]);
        }

        [Fact]
        public void CategoriesTheChannelNoLongerHoldsAreDeleted()
        {
            // Added by the fixture after the first publish; the department checked next shows that
            // the delete kept the channel's own categories.
            Assert.Null(CatalogPublishRuns.Catalog("Discontinued"));
            Assert.NotNull(CatalogPublishRuns.Catalog("Departments/5637145401"));
        }

        [Fact]
        public void ImportErrorsAreLoggedWithTheirLineAndNothingIsImported()
        {
            // The import error shows only in the captured standard error, while the request's
            // history still records the route as processed.
            Assert.Contains("ERROR line 4: The definition NoSuchDefinition does not exist.", this.runs.BrokenImportLog);
            Assert.DoesNotContain("Import of file completed successfully", this.runs.BrokenImportLog);
            Assert.StartsWith("Route Processed  ", CatalogPublishRuns.History("Broken Import").Name);
        }

        [Fact]
        public void StepsRefuseEndpointsOfTheWrongTypeAndARenderFailureLogsTheTemplateSource()
        {
            var render = CatalogPublishRuns.History("Render To Catalog");
            var publish = CatalogPublishRuns.History("Publish To Folder");

            // Each failing request writes Route Failed into its history item's name and the reason
            // into its Tracking Log field.
            Assert.StartsWith("Route Failed  ", render.Name);
            Assert.Contains("Expected a FileSystem based TO endpoint for this processor", render["Tracking Log"]);
            // A render failure logs the generated template source as well, which is why the class
            // declaration appears in the log.
            Assert.Contains("Razor template 'Template_Catalog' Compiler Failure on Step Render Extract", render["Tracking Log"]);
            Assert.Contains("class GeneratedTemplate", render["Tracking Log"]);
            Assert.StartsWith("Route Failed  ", publish.Name);
            Assert.Contains("Expected a 'CatalogEndpoint' but got an unexpected type of endpoint:CommerceEndpointFileSystem", publish["Tracking Log"]);
        }
    }
}
