/*
 * Drives connector code the way the host would: the ASP.NET profile provider, cart rule
 * conditions, pipelines, the package post-step and analytics aggregation, plus provider calls made
 * by a separate example program run under mono. Most tests run in-process against the
 * configuration and the loopback service that the collection fixture serves. The example tests
 * copy the example's build folder, rewrite its endpoint file to the same service, write the
 * command's input as JSON and parse the JSON the program prints, deleting the copy in a finally
 * block. Stored users carry GUID names so reruns don't collide.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using System.Web.Profile;
using System.Web.Script.Serialization;
using System.Xml;
using Sitecore.Analytics.Data.DataAccess.MongoDb;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.Rules.Conditions;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.ExperienceAnalytics.Aggregation;
using Sitecore.Globalization;
using Sitecore.Pipelines;
using Sitecore.Pipelines.GetContentEditorWarnings;
using Sitecore.Rules;
using Tests.Staging;
using Tests.Support;
using Tests.TransactionService;
using Xunit;
using static Tests.Storefront.Storefront;
using Events = Sitecore.Commerce.Constants.KnownPageEventIds;

namespace Tests.Storefront
{
    /// <summary>
    /// Part 005's jobs that the host starts (profile reads and saves, rule conditions, content editor warnings, its
    /// start, the package post-step, provider calls of a signed-in visitor) and the join with part 013's aggregation,
    /// against part 008 served on loopback.
    /// </summary>
    [Collection("TransactionService")]
    public class HostTests
    {
        /// <summary>
        /// Needed by ExampleFolder to point a copied program at the served service.
        /// </summary>
        private readonly TransactionServiceHost host;

        public HostTests(TransactionServiceHost host)
        {
            this.host = host;
            Connect(host);
        }

        /// <summary>
        /// The user's profile through the default profile provider, the properties being those of system.web/profile
        /// with their customProviderData, as the host reads it; the values given are saved through it first.
        /// </summary>
        private static SettingsPropertyValueCollection Profile(string userName, string saveName = null, string saveValue = null)
        {
            // The context mirrors that of a signed-in request: the user name and an authenticated
            // flag are all the provider is given besides the properties.
            var context = new SettingsContext { ["UserName"] = userName, ["IsAuthenticated"] = true };
            var properties = new SettingsPropertyCollection();
            // Properties come from the configured profile section, each keeping its
            // CustomProviderData attribute, so the provider sees the same definitions the host
            // would.
            foreach (ProfilePropertySettings setting in ((ProfileSection)ConfigurationManager.GetSection("system.web/profile")).PropertySettings)
            {
                // Passing true to Type.GetType makes a misconfigured property type fail here
                // instead of yielding a null type.
                var property = new SettingsProperty(setting.Name) { PropertyType = Type.GetType(setting.Type, true), DefaultValue = setting.DefaultValue, SerializeAs = (SettingsSerializeAs)setting.SerializeAs };
                property.Attributes["CustomProviderData"] = setting.CustomProviderData;
                properties.Add(property);
            }

            // At most one property is saved per call, and before the read, so the returned values
            // show what that save kept.
            if (saveName != null)
                ProfileManager.Provider.SetPropertyValues(context, new SettingsPropertyValueCollection { new SettingsPropertyValue(properties[saveName]) { PropertyValue = saveValue } });
            return ProfileManager.Provider.GetPropertyValues(context, properties);
        }

        [Fact]
        public void AStorefrontUsersProfileReadsTheAxPropertiesFromTheBackOfficeAndSavesOnlyTheOthers()
        {
            // StoredUser returns the name without its domain, so the domain is added back for the
            // profile calls.
            var userName = @"CommerceUsers\" + StoredUser();

            Profile(userName, "Comment", "Prefers e-mail");
            // The second call saves Phone as 000 and then reads; Phone is still expected to hold
            // the back-office value, while the Comment saved by the first call survives.
            var profile = Profile(userName, "Phone", "000");

            Assert.Equal("C0001", profile["ExternalId"].PropertyValue);
            // The primary address comes back flattened into comma-separated Key=Value pairs.
            Assert.Equal("Name=Karen Berg,RegionCode=WA,RegionName=WA,CountryCode=USA,City=Redmond", profile["PrimaryAddress"].PropertyValue);
            Assert.Equal("Karen", profile["FirstName"].PropertyValue);
            Assert.Equal("425-555-0100", profile["Phone"].PropertyValue);
            Assert.Equal("Rewards", profile["LoyaltyProgram"].PropertyValue);
            Assert.Equal("Gold", profile["LoyaltyTier"].PropertyValue);
            Assert.Equal("400", profile["LoyaltyPoints"].PropertyValue);
            Assert.Equal("Prefers e-mail", profile["Comment"].PropertyValue);
            // The rejected Phone was not kept in the local user profile either, which reads it as
            // an empty string.
            Assert.Equal(string.Empty, Sitecore.Security.Accounts.User.FromName(userName, true).Profile["Phone"]);
            // A user of another domain gets an empty ExternalId.
            Assert.Equal(string.Empty, Profile(@"sitecore\author")["ExternalId"].PropertyValue);
        }

        /// <summary>
        /// A copy of the example's folder whose connector endpoints are the served Transaction Service's.
        /// </summary>
        private string ExampleFolder()
        {
            // CopySite makes a fresh copy of the example's build output and Connect rewrites the
            // endpoint file in that copy; the caller owns the folder and must delete it.
            var folder = WebSite.CopySite(Path.Combine(WebSite.RepositoryRoot, "example", "bin", "Debug", "net48"));
            Connect(this.host, folder);
            return folder;
        }

        /// <summary>
        /// The example's command, started in the folder as the README starts it, with the input as its file; what it prints.
        /// </summary>
        private static string Example(string folder, string command, object input)
        {
            // The input travels as input.json in the working folder, named on the command line
            // after the command.
            File.WriteAllText(Path.Combine(folder, "input.json"), new JavaScriptSerializer().Serialize(input));
            var start = new ProcessStartInfo("mono", "Example.exe " + command + " input.json") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                // Standard error is drained asynchronously and standard output read to its end
                // before WaitForExit, so the child cannot stall on a full pipe while the test
                // waits for it.
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// The example's rule command: the conditions, evaluated in a request of the visitor who brings the cart cookie of
        /// the cart id.
        /// </summary>
        private string[] Rule(string cartId, params object[] conditions)
        {
            var folder = this.ExampleFolder();
            try
            {
                // The rule command is expected to print a JSON array of strings, one per
                // condition.
                return new JavaScriptSerializer().Deserialize<string[]>(Example(folder, "rule", new { CartId = cartId, Conditions = conditions }));
            }
            finally
            {
                // Deleted in finally so a failing assertion or process still removes the copy.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheExamplesProviderCallsRunAsTheNamedStorefrontUserWhoMergesACartAndFindsTheOrderInTheHistory()
        {
            // Builds the full type name followed by the assembly's short name, the form placed
            // under $type so the input names the concrete type to create.
            string TypeName(Type type) => type.FullName + ", " + type.Assembly.GetName().Name;
            // An anonymous visitor's cart with one belt, saved through the cart provider before
            // the example is asked to merge it.
            var anonymous = AddLines(NewCart(), Line(Belt, 1));
            // The target cart: the storefront shop, with user and customer id both set to the seed
            // account C0001.
            var karen = new Dictionary<string, object> { ["ShopName"] = "Storefront", ["UserId"] = "C0001", ["CustomerId"] = "C0001" };
            var folder = this.ExampleFolder();
            try
            {
                // Every call sets $user so the example runs it as the named storefront user; the
                // printed JSON comes back as nested dictionaries read dynamically.
                dynamic Provider(string call, Dictionary<string, object> input)
                {
                    input["$user"] = @"CommerceUsers\karen";
                    return new JavaScriptSerializer().DeserializeObject(Example(folder, "provider " + call, input));
                }

                // MergeCart is given the anonymous cart's id, shop and user and the target cart;
                // the merged cart is read from the Cart entry and belongs to C0001.
                var merged = Provider("cartServiceProvider MergeCart", new Dictionary<string, object> { ["fromCart"] = new { anonymous.ExternalId, anonymous.ShopName, anonymous.UserId }, ["toCart"] = karen })["Cart"];
                Assert.Equal("C0001", merged["UserId"]);
                // The merged cart's id is reused so the order is submitted from that cart.
                karen["ExternalId"] = merged["ExternalId"];
                // The billing party's ExternalId is what the payment's PartyID refers to.
                karen["Parties"] = new[] { new Dictionary<string, object> { ["$type"] = TypeName(typeof(CommerceParty)), ["ExternalId"] = "billing", ["Name"] = "Karen Berg", ["Address1"] = "1 Main Street", ["City"] = "Redmond", ["State"] = "WA", ["ZipPostalCode"] = "98052", ["Country"] = "USA" } };
                // The payment amount is copied from the merged cart's total, so the payment
                // matches what is owed.
                karen["Payment"] = new[] { new Dictionary<string, object> { ["$type"] = TypeName(typeof(CommerceCreditCardPaymentInfo)), ["PartyID"] = "billing", ["PaymentMethodID"] = "VISA", ["CreditCardNumber"] = "4111111111111111", ["ExpirationMonth"] = 12, ["ExpirationYear"] = 2030, ["Amount"] = merged["Total"]["Amount"] } };
                // $type selects SubmitVisitorOrderRequest as the request type, and the new order
                // is read from the Order entry.
                var order = Provider("orderServiceProvider SubmitVisitorOrder", new Dictionary<string, object> { ["$type"] = TypeName(typeof(SubmitVisitorOrderRequest)), ["userEmail"] = "karen@example.com", ["cart"] = karen })["Order"];

                // The history is listed by the same customer id and shop; each header is a
                // dictionary holding OrderID.
                var history = (object[])Provider("orderServiceProvider GetVisitorOrders", new Dictionary<string, object> { ["customerId"] = "C0001", ["shopName"] = "Storefront" })["OrderHeaders"];
                Assert.Contains((string)order["OrderID"], history.Select(h => (string)((dynamic)h)["OrderID"]));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CartConditionsCompareTheVisitorsCartByTheirOperator()
        {
            // Each condition is a dictionary of $type, operator id, comparison value and, for
            // product-specific conditions, the product id, which otherwise stays null.
            object Condition(Type type, string operatorId, string value, string productId = null)
            {
                return new Dictionary<string, string> { ["$type"] = type.FullName + ", " + type.Assembly.GetName().Name, ["OperatorId"] = operatorId, ["Value"] = value, ["ProductId"] = productId };
            }

            // the visitor's cart of an earlier request: belt 2 x $50 less the 10 % offer, shoes $90, 8 % tax
            var cart = AddLines(NewCart(), Line(Belt, 2), Line(Shoes, 1));

            // Worked totals: belt 2 × 50 = 100, less 10 % = 90, plus shoes 90 = 180, plus 8 % tax
            // = 194.40, so Equal holds and LessThan doesn't. Quantities 2 + 1 = 3 are greater than
            // 2 but not at least 4; the belt's 2 equals 2 and the shoes' 1 is not at most 0.
            // Results are expected in the order the conditions were sent.
            Assert.Equal(
                new[]
                {
                    "CartTotalCondition Equal 194.40: True", "CartTotalCondition NotEqual 194.40: False", "CartTotalCondition LessThan 194.40: False",
                    "TotalProductQuantityCondition GreaterThan 2: True", "TotalProductQuantityCondition GreaterThanOrEqual 4: False",
                    "SpecificProductQuantityCondition Equal 2: True", "SpecificProductQuantityCondition LessThanOrEqual 0: False",
                },
                this.Rule(
                    cart.ExternalId,
                    Condition(typeof(CartTotalCondition<RuleContext>), "Equal", "194.40"),
                    Condition(typeof(CartTotalCondition<RuleContext>), "NotEqual", "194.40"),
                    Condition(typeof(CartTotalCondition<RuleContext>), "LessThan", "194.40"),
                    Condition(typeof(TotalProductQuantityCondition<RuleContext>), "GreaterThan", "2"),
                    Condition(typeof(TotalProductQuantityCondition<RuleContext>), "GreaterThanOrEqual", "4"),
                    Condition(typeof(SpecificProductQuantityCondition<RuleContext>), "Equal", "2", Belt),
                    Condition(typeof(SpecificProductQuantityCondition<RuleContext>), "LessThanOrEqual", "0", Shoes)));
            // An operator id outside the known set throws on evaluation instead of yielding false.
            Assert.Throws<InvalidOperationException>(() => new CartTotalCondition<RuleContext> { OperatorId = "Between", Value = "0" }.Evaluate(new RuleContext()));
        }

        [Fact]
        public void TheContentEditorWarnsOfTheMissingLicence()
        {
            var args = new GetContentEditorWarningsArgs();

            // Runs the configured pipeline with empty arguments; exactly one warning is expected,
            // and an exclusive one.
            CorePipeline.Run("getContentEditorWarnings", args);

            var warning = args.Warnings.Single();
            Assert.Equal("Required license is missing.", warning.Title);
            Assert.True(warning.IsExclusive);
        }

        [Fact]
        public void TheInitializePipelineRegistersThePartyAsADataModelExtension()
        {
            // The processor's type attribute holds the type name followed by its assembly, hence
            // StartsWith; Single demands exactly one such processor.
            var registration = ConfigReader.Root.SelectNodes("pipelines/initialize/processor").Cast<XmlElement>().Single(p => p.GetAttribute("type").StartsWith(typeof(RegisterDataModelExtensions).FullName));

            ((RegisterDataModelExtensions)Factory.CreateObject(registration, true)).Process(new PipelineArgs());

            // After Process, the analytics object mapper lists CommerceParty among its model
            // extensions.
            Assert.Contains(typeof(CommerceParty), MongoDbObjectMapper.Instance.ModelExtensions);
        }

        [Fact]
        public void ThePackagePostStepInstallsTheConnectorsLocalizationFiles()
        {
            // The test places one minimal da-DK localization file in this Temp folder under the
            // application's base directory before running the post-step.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "Connect.DynamicsRetails");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "da-DK.xml"), "<localization />");
            var output = new RecordingOutput();

            // Runs with an empty parameter collection; RecordingOutput collects the alerts the
            // step raises.
            new Sitecore.Commerce.Connect.DynamicsRetail.Utilities.InstallPostStep().Run(output, new NameValueCollection());

            // The core database afterwards holds a language item for the file's culture, and the
            // first alert announces the install.
            Assert.NotNull(Database.GetDatabase("core").GetItem("/sitecore/system/Languages/da-DK"));
            Assert.EndsWith(": Installing localized content for: Connect.DynamicsRetails.", output.Alerts[0]);
        }

        [Fact]
        public void TheAggregationShowsAContactsOrdersByTheStorefrontUsersName()
        {
            var userName = StoredUser();
            // The order's UserId is the stored user's name without its domain, which the contact
            // dimension turns into the stored user's display name.
            var order = new Order { OrderID = "O-" + userName, UserId = userName, CustomerId = "C0001", Total = new Total { Amount = 10m } };
            var placed = Tests.Analytics.AggregationTests.Event(Events.VisitorOrderCreated, new OrderGoalAnalyticsData { Order = order, Total = order.Total });
            // One visit with one page carrying one order-created event.
            var visit = new VisitData { Pages = { new PageData { PageEvents = new[] { placed }.ToList() } } };

            var rows = Aggregator.Aggregate(new[] { visit }, Language.Parse("en")).ToList();

            // The contact dimension shows the stored user's last and first names separated by a
            // comma, while the customer dimension keys on the account id.
            Assert.Equal("Berg, Karen", rows.Single(r => r.Dimension == "ByContactOrders").TransformedKey);
            Assert.Equal("C0001", rows.Single(r => r.Dimension == "ByCustomerOrders").Key);
        }
    }
}
