/*
 * Runs the route runner's scheduled task once against the items under Commerce Routes, then checks
 * the requests, histories and fields it leaves. RouteRunnerRun is the class fixture. It gives the
 * item web service's endpoint item a free local port, serves that service over HTTPS, and runs the
 * task synchronously in its constructor, so every test sees a finished run. Two processor classes
 * feed the checks: ChannelRecorder collects the channel each child route runs for, and
 * ChannelConfigurationStep sets the current endpoint and a sync token. Get and History read items
 * by id or by path under Commerce Routes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Endpoints;
using Sitecore.Commerce.Routing.Exceptions;
using Sitecore.Commerce.Routing.Processors;
using Sitecore.Commerce.Routing.Providers.LanvaRa;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Processors;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Stubs.ItemService;
using Tests.Support;
using Xunit;

namespace Tests.Routing
{
    /// <summary>
    /// Records the channel that a child route runs for.
    /// </summary>
    public class ChannelRecorder : BaseProcessor
    {
        /// <summary>
        /// Static and never cleared here, so it gathers the display name of every channel run in
        /// the process, in run order.
        /// </summary>
        public static readonly List<string> Channels = new List<string>();

        public override void Process(RouteContext routeContext)
        {
            Channels.Add(routeContext.SitecoreContext().SitecoreChannel.DisplayName);
        }
    }

    /// <summary>
    /// Does what part 001's channel configuration step (not built yet) does before the channel history step: the
    /// step's From endpoint becomes the route's current endpoint, with the sync token the extract left.
    /// </summary>
    public class ChannelConfigurationStep : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            // ResolveFromEndpoint gives the step's From endpoint; making it current lets the
            // following step write the channel history against it.
            routeContext.CurrentEndpoint = routeContext.ResolveFromEndpoint();
            // This is the token that the bookkeeping test reads back from the extract item.
            routeContext.CurrentEndpoint.SyncToken = "token-7";
        }
    }

    /// <summary>
    /// Serves the item web service over tests/011/Items on a free port named by the endpoint item's Host, and runs
    /// the route runner's scheduled task once with that endpoint item, as the host's scheduler does.
    /// </summary>
    public sealed class RouteRunnerRun : IDisposable
    {
        public RouteRunnerRun()
        {
            // The Host field is written before the service starts, so runs that use this endpoint
            // item reach the port the service listens on.
            var port = WebSite.FreePort();
            var endpoint = Get("{BFBD4B40-8763-4BC5-8542-80AC63ABD098}");
            endpoint["Host"] = "localhost:" + port;
            this.Service = new ItemWebService(endpoint["Host"], @"sitecore\tests", "secret");
            // The certificate must be trusted before the run, whose calls go over TLS.
            this.Service.TrustCertificate();
            // Runs synchronously with this one endpoint item, as the host's scheduler would, so
            // all results are written to items before any test reads them.
            new RouteRunner().RunSynchronizationTask(new[] { endpoint }, null, null);
        }

        public ItemWebService Service { get; private set; }

        public static Item Get(string pathOrId)
        {
            // A value starting with a brace is taken as an item id; anything else is a path
            // relative to Commerce Routes.
            return Factory.GetDatabase("master").GetItem(pathOrId.StartsWith("{") ? pathOrId : "/sitecore/Commerce/Commerce Synchronization/Commerce Routes/" + pathOrId);
        }

        public static string[] History(string path, string folder = "Route History")
        {
            // A missing history folder gives an empty array rather than null, so requests that
            // never ran can be checked with Assert.Empty.
            return Get(path + "/" + folder)?.Children.Select(c => c.Name).ToArray() ?? new string[0];
        }

        public void Dispose()
        {
            this.Service.Dispose();
        }
    }

    /// <summary>
    /// The route runner's HTTPS calls run alone, after the other tests: a run once read a plain HTTP answer on its
    /// TLS connection while other tests' WCF calls ran in the same process.
    /// </summary>
    [CollectionDefinition("Item web service", DisableParallelization = true)]
    public class ItemWebServiceCollection
    {
    }

    [Collection("Item web service")]
    public class RouteRunnerTests : IClassFixture<RouteRunnerRun>
    {
        private readonly RouteRunnerRun run;

        public RouteRunnerTests(RouteRunnerRun run)
        {
            this.run = run;
        }

        [Fact]
        public void ScheduledRunRunsApprovedRequestsAndWritesLastRunRequestedAtAndHistory()
        {
            // Requested At is stored as an eight-digit date, a T, and a six-digit time.
            foreach (var request in RouteRunnerRun.Get("Route Requests").Children)
                Assert.Matches(@"^\d{8}T\d{6}$", request["Requested At"]);
            foreach (var name in new[] { "Ready", "Due Again" })
            {
                // Only the date part is compared, so the check holds when the run and the test
                // fall on the same day.
                Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), RouteRunnerRun.Get("Route Requests/" + name)["Last Run"]);
                Assert.Matches(@"^Route Processed  \d{8}_\d{6}$", RouteRunnerRun.History("Route Requests/" + name, "Request History").First());
            }
        }

        [Fact]
        public void RequestsThatAreDisabledUnapprovedNotYetDueOrMissingARepeatDelayDoNotRun()
        {
            // Each name covers one reason a scheduled request is skipped, and none of them gets a
            // history entry.
            foreach (var name in new[] { "Disabled", "Unapproved", "Later", "No Delay", "Not Due", "Ran Once" })
                Assert.Empty(RouteRunnerRun.History("Route Requests/" + name, "Request History"));
        }

        [Fact]
        public void FailingStepStopsTheRouteAndTheRunIsWrittenAsFailed()
        {
            var failed = RouteRunnerRun.Get("Route Requests/Failing/Request History").Children.First();

            Assert.StartsWith("Route Failed  ", failed.Name);
            Assert.Contains("[CriticalRouteStepFailure]", failed["Tracking Log"]);
            // A step named after the failing one must not have run.
            Assert.DoesNotContain("Step:After", failed["Tracking Log"]);
            Assert.NotEmpty(RouteRunnerRun.Get("Route Requests/Failing")["Last Run"]);
        }

        [Fact]
        public void FanOutRunsTheChildRouteForEachEnabledChannelAndTheCurrentChannelsChildWithIt()
        {
            // Only the enabled channels A and B run, in that order, and the child route gets one
            // history entry per channel.
            Assert.Equal(new[] { "A", "B" }, ChannelRecorder.Channels);
            Assert.Equal(2, RouteRunnerRun.History("Per Channel").Length);
            Assert.All(RouteRunnerRun.History("Channel Leaf"), name => Assert.StartsWith("Route Processed  ", name));
            Assert.Equal(2, RouteRunnerRun.History("Channel Leaf").Length);
        }

        [Fact]
        public void RouteWithoutStepsRunsEmptyAsARequestsRouteAndAsEachChannelsChildRoute()
        {
            Assert.StartsWith("Route Processed  ", RouteRunnerRun.History("Route Requests/No Steps", "Request History").Single());
            // Four entries, all processed, show that the stepless route runs both as a request's
            // route and as each channel's child route.
            Assert.Equal(4, RouteRunnerRun.History("Empty").Length);
            Assert.All(RouteRunnerRun.History("Empty"), name => Assert.StartsWith("Route Processed  ", name));
        }

        [Fact]
        public void BookkeepingStepsWriteChannelHistoryAndClearTheLastSynchronization()
        {
            var extract = RouteRunnerRun.Get("{7CA63C36-F25B-4932-948E-194F24730BF4}");

            Assert.StartsWith(DateTime.Now.ToString("yyyyMMdd"), extract["LastSynchronized"]);
            Assert.Equal("token-7", extract["SyncToken"]);
            // 0001-01-01 00:00:00, which is DateTime.MinValue, written in the yyyyMMddTHHmmss form
            // the fields use, shows the endpoint's last synchronization was cleared.
            Assert.Equal("00010101T000000", RouteRunnerRun.Get("{BFBD4B40-8763-4BC5-8542-80AC63ABD098}")["Last Synchronized"]);
        }

        [Fact]
        public void NamedRequestRunsWithoutValidationAndAMissingOneFails()
        {
            // Counting entries before and after shows that a named request runs again outside the
            // schedule and writes one more history entry.
            var before = RouteRunnerRun.History("Route Requests/Failing", "Request History").Length;

            RouteRunner.GetInstance().RunRouteRequest("Failing");

            Assert.Equal(before + 1, RouteRunnerRun.History("Route Requests/Failing", "Request History").Length);
            // An unknown request name throws RouteCriticalFailureException.
            Assert.Throws<RouteCriticalFailureException>(() => RouteRunner.GetInstance().RunRouteRequest("Missing"));
        }

        [Fact]
        public void ImageIdsAreFoundByNameAndFolderAndFallBackToTheDefaultWhenTheServiceFails()
        {
            // Holds the image folders and the fallback id the lookups read. The same file name
            // resolves to different ids in the product folder and the category folder.
            var endpoint = new CommerceEndpoint { ProductImagesPath = "/sitecore/media library/Images/Products", CategoryImagesPath = "/sitecore/media library/Images/Categories", DefaultImageId = "{DEFAULT}" };

            Assert.Equal("{45572374-f2bf-47de-a786-5312b9b44183}", LanvaRaManager.GetImageGuidFromSitecore(endpoint, "shoe.jpg"));
            Assert.Equal("{1e52be14-7f87-4bfe-b5e6-6e2f1563421a}", LanvaRaManager.GetCategoryImageGuidFromSitecore(endpoint, "shoe.jpg"));
            // A name with no image gives null, not the fallback id.
            Assert.Null(LanvaRaManager.GetImageGuidFromSitecore(endpoint, "boot.jpg"));
            // EndpointLanvaRa.Instance is shared by the whole process, so its Host is restored in
            // finally. Pointing it at localhost:1 makes the service call fail, and the lookup then
            // returns the fallback id.
            var host = EndpointLanvaRa.Instance.Host;
            try
            {
                EndpointLanvaRa.Instance.Host = "localhost:1";
                Assert.Equal("{DEFAULT}", LanvaRaManager.GetImageGuidFromSitecore(endpoint, "shoe.jpg"));
            }
            finally
            {
                EndpointLanvaRa.Instance.Host = host;
            }
        }
    }
}
