/*
 * Starts a copy of the CMS site with a recording processor added to six inbound pipelines, then
 * calls the site's WCF services and checks what reached those pipelines. RemoteSiteFixture builds
 * the copy once for the whole test class. It writes an include that puts RecordRequest on each
 * pipeline and passes the log path as the processor's constructor argument. Each service call runs
 * a pipeline, and RecordRequest appends that request to the shared log, which Records reads back.
 * The log only grows across tests, so every assertion looks for a matching line rather than
 * counting lines or relying on their order.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Web.Script.Serialization;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Remote;
using Sitecore.Commerce.Remote.Inventory;
using Tests.Support;
using Xunit;

namespace Tests.Remote
{
    /// <summary>
    /// A processor that a test include registers on the providers' pipelines: writes each request
    /// as one JSON line to a file.
    /// </summary>
    public class RecordRequest
    {
        /// <summary>
        /// Path of the log, taken from the param element of the include that RemoteSiteFixture
        /// writes.
        /// </summary>
        private readonly string file;

        public RecordRequest(string file)
        {
            this.file = file;
        }

        public void Process(ServicePipelineArgs args)
        {
            // The type name and a space form the prefix that the tests match with StartsWith.
            // JavaScriptSerializer writes public properties as "Name":"value", which the Contains
            // checks rely on.
            File.AppendAllText(this.file, args.Request.GetType().Name + " " + new JavaScriptSerializer().Serialize(args.Request) + "\n");
        }
    }

    /// <summary>
    /// The CMS site as built, plus this assembly and an include that records the pipelines' requests.
    /// </summary>
    public sealed class RemoteSiteFixture : IDisposable
    {
        /// <summary>
        /// Each name becomes an element under pipelines in the generated include. A pipeline left
        /// out here is not recorded, and its test finds no line.
        /// </summary>
        private static readonly string[] Pipelines =
        {
            "commerce.inventory.productsAreBackInStock", "commerce.orders.orderStatusChanged", "commerce.synchronizeProducts.synchronizeProduct",
            "commerce.synchronizeProducts.synchronizeProducts", "commerce.synchronizeProducts.synchronizeProductList", "commerce.synchronizeProducts.synchronizeArtifacts",
        };

        public RemoteSiteFixture()
        {
            var folder = WebSite.CopySite(Path.Combine(WebSite.RepositoryRoot, "site", "cms"));
            // The include names the type as "Tests.Remote.RecordRequest, Tests", so the assembly
            // must be in the site's bin folder as Tests.dll.
            File.Copy(typeof(RecordRequest).Assembly.Location, Path.Combine(folder, "bin", "Tests.dll"));
            // Set before the include is written, because the lambda below embeds this path as the
            // processor's param.
            this.RecordFile = Path.Combine(folder, "requests.log");
            File.WriteAllText(Path.Combine(folder, "App_Config", "Include", "zz.RecordRequests.config"),
                "<configuration><sitecore><pipelines>" +
                string.Concat(Pipelines.Select(p => "<" + p + "><processor type=\"Tests.Remote.RecordRequest, Tests\"><param>" + this.RecordFile + "</param></processor></" + p + ">")) +
                "</pipelines></sitecore></configuration>");
            this.Site = new WebSite(folder);
        }

        public WebSite Site { get; private set; }

        public string RecordFile { get; private set; }

        public T Client<T>(string path)
        {
            // Each call builds a new channel factory with a plain BasicHttpBinding, addressed at
            // the site's base URL plus the service's relative path.
            return new ChannelFactory<T>(new BasicHttpBinding(), this.Site.BaseUrl + path).CreateChannel();
        }

        public string[] Records()
        {
            // No log exists until some pipeline has run, so an empty array is returned instead of
            // letting ReadAllLines throw.
            return File.Exists(this.RecordFile) ? File.ReadAllLines(this.RecordFile) : new string[0];
        }

        public void Dispose()
        {
            this.Site.Dispose();
        }
    }

    public class RemoteServiceTests : IClassFixture<RemoteSiteFixture>
    {
        private readonly RemoteSiteFixture fixture;

        public RemoteServiceTests(RemoteSiteFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ProductsBackInStockReachesTheInventoryPipeline()
        {
            var products = new[] { new InventoryProduct { ProductId = "P-100" }, new InventoryProduct { ProductId = "P-200" } };

            this.fixture.Client<IInventoryService>("Remote/Inventory/InventoryService.svc").ProductsAreBackInStock("Storefront", products);

            // The log is read as soon as the call returns, so this check needs the pipeline to
            // have run before the service replied.
            Assert.Contains(this.fixture.Records(), r => r.StartsWith("ProductsAreBackInStockRequest ") && r.Contains("\"ShopName\":\"Storefront\"") && r.Contains("\"ProductId\":\"P-100\"") && r.Contains("\"ProductId\":\"P-200\""));
        }

        [Fact]
        public void OrderStatusChangedReachesTheOrderPipeline()
        {
            this.fixture.Client<Sitecore.Commerce.Remote.Orders.IOrderService>("Remote/Orders/OrderService.svc").OrderStatusChanged("O-1", "C-7", "Shipped");

            Assert.Contains(this.fixture.Records(), r => r.StartsWith("OrderStatusChangedRequest ") && r.Contains("\"OrderId\":\"O-1\"") && r.Contains("\"CustomerId\":\"C-7\"") && r.Contains("\"OrderStatus\":\"Shipped\""));
        }

        [Fact]
        public void ProductSynchronisationCallsReachTheirPipelines()
        {
            var client = this.fixture.Client<IProductService>("Remote/ProductService.svc");

            client.SynchronizeProduct("P-9");
            // The array is serialized in order, so the check below expects "P-1" before "P-2".
            client.SynchronizeProductList(new[] { "P-1", "P-2" });
            client.SynchronizeProducts();
            client.SynchronizeArtifacts();

            var records = this.fixture.Records();
            Assert.Contains(records, r => r.StartsWith("SynchronizeProductRequest ") && r.Contains("\"ProductId\":\"P-9\""));
            Assert.Contains(records, r => r.StartsWith("SynchronizeProductListRequest ") && r.Contains("\"ProductIds\":[\"P-1\",\"P-2\"]"));
            // These two calls take no arguments, so only the type-name prefix is checked.
            Assert.Contains(records, r => r.StartsWith("SynchronizeProductsRequest "));
            Assert.Contains(records, r => r.StartsWith("SynchronizeArtifactsRequest "));
        }
    }
}
