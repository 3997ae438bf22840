/*
 * Tests the staging HTTP API of two copied CMS sites by sending GET and form POST requests to
 * "api/Staging/..." and reading the JSON answers as dictionaries. StagingSites builds both sites
 * once, and xUnit shares that one instance across every test in StagingTests. Because projects
 * started by one test stay started, each test starts its own project. FailWhileFlagged is loaded
 * into the staging copy's pipeline. While the fixture's flag file exists it throws, so a test can
 * make the staging server appear unreachable and then restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Script.Serialization;
using Tests.Support;
using Xunit;

namespace Tests.Staging
{
    /// <summary>
    /// A processor that a test include puts into a staging pipeline: fails as an unreachable staging server does
    /// while its flag file exists.
    /// </summary>
    public class FailWhileFlagged
    {
        /// <summary>
        /// Path of the flag file. It is checked on every call, so failure can be switched on and
        /// off without restarting the site.
        /// </summary>
        private readonly string flagFile;

        public FailWhileFlagged(string flagFile)
        {
            this.flagFile = flagFile;
        }

        /// <summary>
        /// Throws only while the flag file exists. Otherwise it returns without touching args, so
        /// the pipeline carries on.
        /// </summary>
        public void Process(Sitecore.Pipelines.PipelineArgs args)
        {
            if (File.Exists(this.flagFile))
                throw new UnauthorizedAccessException("Access is denied.");
        }
    }

    /// <summary>
    /// Two copies of the CMS site as built: one as it ships, where the anonymous visitor has no role, and one whose
    /// anonymous account is a member of the staging role, with a test project and a pipeline that fails on demand.
    /// </summary>
    public sealed class StagingSites : IDisposable
    {
        public StagingSites()
        {
            // The copy as it ships: its anonymous visitor has no staging role.
            this.Plain = new WebSite(WebSite.CopySite(Path.Combine(WebSite.RepositoryRoot, "site", "cms")));
            var folder = WebSite.CopySite(Path.Combine(WebSite.RepositoryRoot, "site", "cms"));
            // The test assembly goes into the copy's bin folder as Tests.dll, so the include's
            // type name "Tests.Staging.FailWhileFlagged, Tests" can be resolved there.
            File.Copy(typeof(FailWhileFlagged).Assembly.Location, Path.Combine(folder, "bin", "Tests.dll"));
            // The flag file is not created here, so the pipeline succeeds until a test writes the
            // file.
            this.FlagFile = Path.Combine(folder, "fail-staging");
            // The include puts the anonymous account in the staging role and adds two Ready
            // projects, StartMe and StartMeToo, each started by a different test. It also
            // registers the failing processor with the flag path as its parameter. It is written
            // before the folder is wrapped in a WebSite.
            File.WriteAllText(Path.Combine(folder, "App_Config", "Include", "zz.StagingTests.config"),
                "<configuration><sitecore><accounts><account name=\"extranet\\Anonymous\" roles=\"sitecore\\Commerce Staging\" /></accounts>" +
                "<commerceServer><staging><project name=\"StartMe\" status=\"Ready\" /><project name=\"StartMeToo\" status=\"Ready\" /></staging></commerceServer>" +
                "<pipelines><GetActiveCommerceStagingProjects><processor type=\"Tests.Staging.FailWhileFlagged, Tests\"><param>" + this.FlagFile + "</param></processor>" +
                "</GetActiveCommerceStagingProjects></pipelines></sitecore></configuration>");
            this.Staging = new WebSite(folder);
        }

        public WebSite Plain { get; private set; }

        public WebSite Staging { get; private set; }

        public string FlagFile { get; private set; }

        public void Dispose()
        {
            this.Plain.Dispose();
            this.Staging.Dispose();
        }
    }

    /// <summary>
    /// One StagingSites instance serves every test here, so server-side state such as running
    /// projects carries over between tests.
    /// </summary>
    public class StagingTests : IClassFixture<StagingSites>
    {
        private readonly StagingSites sites;

        public StagingTests(StagingSites sites)
        {
            this.sites = sites;
        }

        [Fact]
        public void StagingMessagesComeFromCoreInTheClientLanguage()
        {
            // The plain site answers anonymously; "Messages" maps each message name to its own
            // dictionary of settings.
            var messages = (Dictionary<string, object>)Get(this.sites.Plain, "GetStagingMessages")["Messages"];

            // Keys are sorted, so the comparison checks the exact set of five names regardless of
            // the server's order.
            Assert.Equal(new[] { "StagingClose", "StagingError", "StagingErrorIdleProjects", "StagingErrorRunningProjects", "StagingProjectsStarted" }, messages.Keys.OrderBy(k => k));
            var close = (Dictionary<string, object>)messages["StagingClose"];
            Assert.Equal("Close", close["Text"]);
            Assert.Equal("notification", close["Type"]);
            // JavaScriptSerializer returns JSON booleans as boxed bool, so they compare equal to
            // true and false.
            Assert.Equal(true, close["IsClosable"]);
            Assert.Equal(true, close["IsTemporary"]);
            Assert.Equal(false, ((Dictionary<string, object>)messages["StagingError"])["IsTemporary"]);
        }

        [Fact]
        public void StagingRoleMembersGetIdleProjectsWithTheirStatusAndRunningProjects()
        {
            var idle = Get(this.sites.Staging, "GetIdleStagingProjects");
            var running = Get(this.sites.Staging, "GetRunningStagingProjects");

            Assert.Equal(true, idle["Success"]);
            // Idle entries carry the project name in "value" and its last status in "displayName",
            // but running entries carry the name in "displayName".
            Assert.Contains(Projects(idle), p => (string)p["value"] == "CatalogProject" && (string)p["displayName"] == "Succeeded");
            Assert.Contains(Projects(idle), p => (string)p["value"] == "MarketingProject" && (string)p["displayName"] == "Never run");
            Assert.DoesNotContain(Projects(idle), p => (string)p["value"] == "InventoryProject");
            Assert.Equal(true, running["Success"]);
            Assert.Contains(Projects(running), p => (string)p["displayName"] == "InventoryProject");
        }

        [Fact]
        public void UsersOutsideTheStagingRoleGetNoProjects()
        {
            foreach (var action in new[] { "GetIdleStagingProjects", "GetRunningStagingProjects" })
            {
                var answer = Get(this.sites.Plain, action);
                Assert.Equal(true, answer["Success"]);
                // Users outside the role still get Success true, only with an empty list rather
                // than an error.
                Assert.Empty(Projects(answer));
            }
        }

        [Fact]
        public void StartedProjectsRunAndAnAbsentListIsRefused()
        {
            Assert.Equal(true, Post(this.sites.Staging, "projects=StartMe")["Success"]);

            Assert.Contains(Projects(Get(this.sites.Staging, "GetRunningStagingProjects")), p => (string)p["displayName"] == "StartMe");
            Assert.DoesNotContain(Projects(Get(this.sites.Staging, "GetIdleStagingProjects")), p => (string)p["value"] == "StartMe");
            // A form with no "projects" field makes the server answer 500. WebClient raises
            // WebException, and its Response holds the error body naming ArgumentNullException.
            var refused = Assert.Throws<WebException>(() => Post(this.sites.Plain, "other=1"));
            Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.Contains("ArgumentNullException", new StreamReader(refused.Response.GetResponseStream()).ReadToEnd());
        }

        [Fact]
        public void ASignedInUserOutsideTheStagingRoleStartsNoProject()
        {
            string cookie;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The copy's anonymous user is in the staging role, so a signed-in author is
                // needed to be outside it. Split(';')[0] keeps only the name=value part of the
                // session cookie.
                client.UploadString(this.sites.Staging.BaseUrl + "sitecore/login", @"username=sitecore\author&password=author");
                cookie = client.ResponseHeaders[HttpResponseHeader.SetCookie].Split(';')[0];
            }

            Assert.Equal(false, Post(this.sites.Staging, "projects=MarketingProject", cookie)["Success"]);
            // The refused start leaves MarketingProject idle.
            Assert.Contains(Projects(Get(this.sites.Staging, "GetIdleStagingProjects")), p => (string)p["value"] == "MarketingProject");
        }

        [Fact]
        public void FailingStagingCallsAnswerNoSuccessAndAreLogged()
        {
            // An empty flag file is enough, because only its existence is checked. The finally
            // block deletes it even when an assertion fails, so later calls in this and other
            // tests reach a working pipeline.
            File.WriteAllText(this.sites.FlagFile, string.Empty);
            try
            {
                var idle = Get(this.sites.Staging, "GetIdleStagingProjects");
                Assert.Equal(false, idle["Success"]);
                Assert.Empty(Projects(idle));
                Assert.Equal(false, Get(this.sites.Staging, "GetRunningStagingProjects")["Success"]);
            }
            finally
            {
                File.Delete(this.sites.FlagFile);
            }

            // Of the two projects, NoSuchProject fails and makes the whole answer unsuccessful,
            // yet StartMeToo still starts, as the running list then shows.
            Assert.Equal(false, Post(this.sites.Staging, "projects=NoSuchProject&projects=StartMeToo")["Success"]);
            Assert.Contains(Projects(Get(this.sites.Staging, "GetRunningStagingProjects")), p => (string)p["displayName"] == "StartMeToo");
            lock (this.sites.Staging.Log)
            {
                // The first message comes from the flagged pipeline calls, the second from the
                // attempt to start NoSuchProject.
                Assert.Contains("Unable to connect to the Commerce Server Staging replication server", this.sites.Staging.Log.ToString());
                Assert.Contains("starting the Commerce Server staging project NoSuchProject", this.sites.Staging.Log.ToString());
            }
        }

        /// <summary>
        /// A non-success status makes DownloadString throw WebException instead of returning a
        /// dictionary.
        /// </summary>
        private static Dictionary<string, object> Get(WebSite site, string action)
        {
            using (var client = new WebClient())
                return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(client.DownloadString(site.BaseUrl + "api/Staging/" + action));
        }

        /// <summary>
        /// Always posts to StartStagingProjects with a URL-encoded form. The cookie, when given,
        /// carries a signed-in session instead of the anonymous visitor.
        /// </summary>
        private static Dictionary<string, object> Post(WebSite site, string form, string cookie = null)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                if (cookie != null)
                    client.Headers[HttpRequestHeader.Cookie] = cookie;
                return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(client.UploadString(site.BaseUrl + "api/Staging/StartStagingProjects", form));
            }
        }

        private static IEnumerable<Dictionary<string, object>> Projects(Dictionary<string, object> answer)
        {
            // JavaScriptSerializer returns JSON arrays as object[], hence the cast to IEnumerable
            // followed by a cast of each element. A missing "Projects" key throws.
            return ((IEnumerable)answer["Projects"]).Cast<Dictionary<string, object>>();
        }
    }
}
