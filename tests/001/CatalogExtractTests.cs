/*
 * Runs the catalog extract route once per test class through a shared fixture, then checks what it
 * produced: the full run's channel, catalogs, categories, attributes, products, variants, kits,
 * deletions and images, and the incremental run that follows it. ExtractRecorder is a processor of
 * the route and stores each run's RouteContext in a static list, in run order. The fixture reads
 * the first entry as the full run and the second as the incremental run. Each fact only reads
 * those contexts and the items the runs wrote, and none starts a run itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Routing.Processors;
using Sitecore.Commerce.Routing.Providers.LanvaRa;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Processors;
using Tests.Routing;
using Xunit;

namespace Tests.Endpoint
{
    /// <summary>
    /// Keeps the route context of each catalog extract run, taken after part 001's steps.
    /// </summary>
    public class ExtractRecorder : BaseProcessor
    {
        /// <summary>
        /// Static and never cleared here, so it gathers every extract run in the process; Full and
        /// Incremental below rely on the fixture's two extracts being the first ones.
        /// </summary>
        public static readonly List<RouteContext> Runs = new List<RouteContext>();

        public override void Process(RouteContext routeContext)
        {
            Runs.Add(routeContext);
        }
    }

    /// <summary>
    /// As the example's task command: the route runner's scheduled task, then the catalog extract request by name; then
    /// both again, so that the second extract reads its endpoint item afresh (the scheduled listing empties the
    /// endpoint cache) over the served item web service, on the back office seeded from part 008's seed.
    /// </summary>
    public sealed class CatalogExtractRuns : IDisposable
    {
        private readonly RouteRunnerRun scheduledRun = new RouteRunnerRun();

        public CatalogExtractRuns()
        {
            RouteRunner.GetInstance().RunRouteRequest("Catalog Extract");
            new RouteRunner().RunSynchronizationTask(new[] { RouteRunnerRun.Get("{BFBD4B40-8763-4BC5-8542-80AC63ABD098}") }, null, null);
            RouteRunner.GetInstance().RunRouteRequest("Catalog Extract");
        }

        /// <summary>
        /// Index 0 is the first RunRouteRequest in the constructor and index 1 the second; an
        /// extract run earlier in the same process would shift both.
        /// </summary>
        public RouteContext Full => ExtractRecorder.Runs[0];

        public RouteContext Incremental => ExtractRecorder.Runs[1];

        /// <summary>
        /// Catalogs, categories, attributes and products are read from the full run, since the
        /// incremental run carries no products, as the first fact checks.
        /// </summary>
        public CommerceChannel Channel => this.Full.SitecoreContext().SitecoreChannel;

        public CommerceProduct Product(string id)
        {
            // Looks through every catalog's child products. Null means no catalog has the id,
            // which the skip fact relies on. A product found twice makes SingleOrDefault throw.
            return this.Channel.Catalogs.SelectMany(c => c.ChildProducts).SingleOrDefault(p => p.ProductId == id);
        }

        public void Dispose()
        {
            this.scheduledRun.Dispose();
        }
    }

    /// <summary>
    /// Test classes in one xUnit collection never run in parallel, so nothing else uses the item
    /// web service meanwhile. IClassFixture builds one CatalogExtractRuns before this class's first
    /// fact and disposes it after the last, so the extracts run once for all facts.
    /// </summary>
    [Collection("Item web service")]
    public class CatalogExtractTests : IClassFixture<CatalogExtractRuns>
    {
        private readonly CatalogExtractRuns runs;

        public CatalogExtractTests(CatalogExtractRuns runs)
        {
            this.runs = runs;
        }

        /// <summary>
        /// Single throws when the language is missing or listed twice; the pairs come back in
        /// stored order, so the facts compare order as well as content.
        /// </summary>
        private static List<KeyValuePair<string, string>> Language(LocalizedList<string> properties, string language)
        {
            return properties.List.Single(l => l.Name == language).List;
        }

        private static KeyValuePair<string, string> Pair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }

        [Fact]
        public void FirstRunIsFullAndWritesTheSyncTokenBackSoTheNextRunIsIncrementalWithoutChanges()
        {
            var history = RouteRunnerRun.Get("Route Requests/Catalog Extract/Request History").Children;
            var endpoint = RouteRunnerRun.Get("{4C571F6D-8E32-47D9-8B00-38481339067D}");

            // History children are in run order: the full run first, then the incremental one.
            Assert.Equal(new[] { "Full Synchronization", "Incremental Synchronization" }, history.Select(h => h["SyncType"]));
            // The expected prefix holds two spaces after Processed and must match exactly.
            Assert.All(history, h => Assert.StartsWith("Route Processed  ", h.Name));
            Assert.Equal(ExportTypes.Incremental, this.runs.Incremental.ExportType);
            Assert.Empty(this.runs.Incremental.SitecoreContext().SitecoreChannel.Catalogs.SelectMany(c => c.ChildProducts));
            // The endpoint item holds the incremental run's token and no longer the full run's, so
            // the second run wrote its own token back over the first.
            Assert.Equal(this.runs.Incremental.CurrentEndpoint.SyncToken, endpoint["SyncToken"]);
            Assert.NotEqual(this.runs.Full.CurrentEndpoint.SyncToken, endpoint["SyncToken"]);
            // LastSynchronized must begin with the machine's current local date, formatted as
            // yyyyMMdd.
            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), endpoint["LastSynchronized"]);
        }

        [Fact]
        public void ChannelConfigurationAndOnlineChannelGoOntoTheChannel()
        {
            var channel = this.runs.Channel;

            Assert.Equal(ExportTypes.Full, this.runs.Full.ExportType);
            Assert.Equal("5637144592", this.runs.Full.ChannelId);
            // Channel id, currency, language and country come from the channel configuration; the
            // next line checks the values taken from the online channel.
            Assert.Equal(new[] { "USD", "en-us", "US", "USA", "5637144592" }, new[] { channel.Currencies, channel.DefaultLanguageId, channel.CountryRegionISOCode, channel.CountryRegionId, channel.ExternalChannelId });
            Assert.Equal(new[] { "Fabrikam online store", "Published", "5637145400", "C0001", "en-US,de-DE" }, new[] { channel.OnlineChannelName, channel.PublishStatus, channel.CategoryHierarchyId, channel.DefaultCustomerAccount, channel.Languages });
        }

        [Fact]
        public void CatalogsGetCleanedNamesAndIdsFromTheChannel()
        {
            var catalog = this.runs.Channel.Catalogs[0];

            Assert.Equal(new[] { "Fabrikam Base Catalog", "Outlet Sale" }, this.runs.Channel.Catalogs.Select(c => c.Name));
            // A catalog's external id is the deterministic GUID of channel id and catalog id
            // joined by a backslash, here 5637144592 and 1.
            Assert.Equal(this.runs.Full.GetDeterministicGuid(@"5637144592\1"), catalog.ExternalId);
            Assert.Equal(new DateTime(2031, 4, 9), catalog.EndDate);
            Assert.Equal(new[] { "1", "USD", "en-US,de-DE", "lbs" }, new[] { catalog.Id, catalog.Currency, catalog.Languages, catalog.WeightMeasuringUnits });
            Assert.Equal("Fabrikam Base Catalog", catalog.DisplayName.Values["en-us"]);
        }

        [Fact]
        public void CategoriesHangUnderDepartmentsWithTranslationsAndImages()
        {
            var categories = this.runs.Channel.Categories;
            var accessories = categories[2];

            Assert.Equal(new[] { "Departments", "5637145401", "5637145402", "5637145403", "5637145404" }, categories.Select(c => c.Id));
            // Parents form a chain: Departments is the root with an empty parent, 5637145401 hangs
            // under it, and 5637145402 hangs under 5637145401.
            Assert.Equal(new[] { "", "Departments", "5637145401" }, categories.Take(3).Select(c => c.PrimaryParentCategory));
            // Category external ids come from a name and the category id joined by a slash,
            // whereas catalog ids use the channel and the catalog id.
            Assert.Equal(this.runs.Full.GetDeterministicGuid("Accessories/5637145402"), accessories.ExternalId);
            // The ampersand stays HTML-encoded in the stored display name.
            Assert.Equal("Belts &amp; scarves", accessories.DisplayName.Values["en-US"]);
            Assert.Equal("", accessories.Description.Values["de-DE"]);
            Assert.Equal("Herrenmode", categories[1].DisplayName.Values["de-DE"]);
            Assert.Equal("{ed9907de-20c1-4582-9e9d-c5d3001d9da4}", accessories.Images);
            // A category without an image gets null, not the {DEFAULT} id that products without an
            // image get.
            Assert.Null(categories[1].Images);
        }

        [Fact]
        public void AttributesAreMatchedToTheDefinitionsAndTheMissingPropertiesAdded()
        {
            var attributes = this.runs.Channel.Attributes.ToDictionary(a => a.Key, a => a.Value);

            // Keys keep definition order. Only ItemId existed already and maps onto ItemNumber;
            // the other four were added as missing properties.
            Assert.Equal(new[] { "Brand", "ItemId", "Color", "Size", "VariantImages" }, this.runs.Channel.Attributes.Select(a => a.Key));
            Assert.Equal(new[] { false, true, false, false, false }, attributes.Values.Select(a => a.IsPreExisting));
            Assert.Equal("ItemNumber", attributes["ItemId"].MapToName);
            Assert.Equal("Marke", attributes["Brand"].DisplayName.Values["de-de"]);
            Assert.True(attributes["Color"].IsVariantAttribute);
            Assert.Equal("Text", attributes["Size"].DataType);
        }

        [Fact]
        public void ChangedProductsBecomeProductsWithPricesPropertiesPerLanguageCategoriesAndRelationships()
        {
            var belt = this.runs.Product("22565421001");
            var relationships = this.runs.Full.GetContext<RelationshipsContext>().Relationships.Where(r => r.FromId == "22565421001");

            // An object array holds the mixed types. The prices are decimals, so 50m matches only
            // a decimal 50 and an int 50 would not.
            Assert.Equal(new object[] { "CommerceProduct", "Add", 50m, 45.12m, true }, new object[] { belt.Definition, belt.Action, belt.ListPrice.Value, belt.AdjustedPrice.Value, belt.OnSale });
            Assert.Equal(new[] { Pair("Brand", "Fabrikam") }, belt.BaseProperties);
            Assert.Equal(new[] { Pair("DisplayName", "Brown leather belt"), Pair("Description", "Full-grain leather"), Pair("DynamicsProductProperties", "Weight=0.3") }, Language(belt.TranslatedProperties, "en-US"));
            Assert.Equal(new[] { Pair("DisplayName", "Brauner Lederguertel"), Pair("Description", "[Full-grain leather]"), Pair("DynamicsProductProperties", "Weight=0.3") }, Language(belt.TranslatedProperties, "de-DE"));
            // A product's category ids run from its own category up the parent chain to
            // Departments, as in the category fact: 5637145402, then 5637145401, then Departments.
            Assert.Equal(new[] { "5637145402", "5637145401", "Departments" }, belt.CategoryIds);
            // The belt's relationships in stored order, written as name:target; the ChannelProduct
            // relationship has an empty target id.
            Assert.Equal(new[] { "ParentCatalog:1", "Accessory:22565421003", "Linked:22565421002", "ChannelProduct:" }, relationships.Select(r => r.FromRelationshipName + ":" + r.ToId));
            Assert.Contains(belt, this.runs.Full.GetContext<CatalogContext>().Products);
        }

        [Fact]
        public void MasterProductsCarryTheirVariantsWithVariantPropertiesPerLanguage()
        {
            // The cast throws if the product comes back as a plain CommerceProduct, so a missing
            // master fails here.
            var shoes = (CommerceProductMaster)this.runs.Product("22565421002");
            var black = shoes.Variants[0];

            Assert.Equal("CommerceProductMaster", shoes.Definition);
            Assert.Equal(new[] { "5637145403", "5637145401", "Departments" }, shoes.CategoryIds);
            Assert.Equal(new[] { "5637145404" }, shoes.RelatedCategoryIds);
            Assert.Equal(new[] { "22565421021", "22565421022" }, shoes.Variants.Select(v => v.VariantId));
            Assert.Equal(new[] { Pair("Size", "42") }, black.BaseProperties);
            Assert.Equal(new[] { Pair("Color", "Black"), Pair("DynamicsVariantProperties", "Lacing=Speed laces") }, Language(black.TranslatedProperties, "en-US"));
            Assert.Equal(new[] { Pair("Color", "Schwarz"), Pair("DynamicsVariantProperties", "Lacing=Speed laces") }, Language(black.TranslatedProperties, "de-DE"));
        }

        [Fact]
        public void KitsListTheirComponentsWithSubstitutes()
        {
            var kit = this.runs.Product("22565421005");

            Assert.Equal("CommerceProductKit", kit.Definition);
            // The composition is one string with ':' and '|' separators and is compared whole.
            Assert.Equal("22565421001:22565421008|22565421003", kit.KitComposition);
            Assert.Equal("22565421005", kit.ResolveExtensionBlock<KitContext>(this.runs.Full).ProductId);
        }

        [Fact]
        public void ProductWithoutCategoryIsSkippedWithAWarning()
        {
            Assert.Null(this.runs.Product("22565421007"));
            // The skipped product shows only in the full run's activity log, matched by the start
            // of its message.
            Assert.Contains(this.runs.Full.Tracking.ActivityLog, a => a.Message.StartsWith("(Warning!) Product Fabric swatch in Catalog 1"));
        }

        [Fact]
        public void DeletedProductsAreMarkedOrAddedAsPlaceholders()
        {
            var changedThenDeleted = this.runs.Product("22565421008");
            var placeholder = this.runs.Product("22565421099");

            // A product that changed and was then deleted keeps its definition and is only marked
            // with the Delete action.
            Assert.Equal("Delete", changedThenDeleted.Action);
            Assert.Equal("CommerceProduct", changedThenDeleted.Definition);
            // A deleted product that was not among the changed ones becomes a placeholder: Delete
            // action, Guid.Empty as external id and an empty definition.
            Assert.Equal(new[] { "Delete", Guid.Empty.ToString(), "" }, new[] { placeholder.Action, placeholder.ExternalId, placeholder.Definition });
        }

        [Fact]
        public void ImageNamesBecomeImageItemIdsAndTheDefaultWhereNoneIsFound()
        {
            var shoes = (CommerceProductMaster)this.runs.Product("22565421002");

            Assert.Equal("{aa595454-5428-4eae-94d7-82613f1f9f38}", this.runs.Product("22565421001").Images);
            // Several images are joined by '|' in order; the first variant reuses the first image,
            // and the second variant, having none found, gets {DEFAULT}.
            Assert.Equal("{f613a669-2168-4f73-b412-3006f05f04d2}|{321e04cc-ae05-49ba-8c45-8eade47f7a1c}", shoes.Images);
            Assert.Equal(new[] { "{f613a669-2168-4f73-b412-3006f05f04d2}", "{DEFAULT}" }, shoes.Variants.Select(v => v.Images));
            Assert.Equal("{DEFAULT}", this.runs.Product("22565421003").Images);
            // The delete placeholder gets the default image id as well.
            Assert.Equal("{DEFAULT}", this.runs.Product("22565421099").Images);
        }
    }
}
