using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using Tests.Support;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// The CMS site as the README starts it (the web host stand-in on the site folder the build assembles), shared by
    /// the tests of the collection.
    /// </summary>
    public sealed class MerchandisingSite : IDisposable
    {
        public const string Merchandising = "sitecore/shell/commerce/merchandising/";

        public MerchandisingSite()
        {
            this.Site = new WebSite(Path.Combine(WebSite.RepositoryRoot, "site", "cms"));
        }

        public WebSite Site { get; private set; }

        /// <summary>
        /// A browser that signed in as the user, and read the anti-forgery pair from the shell page.
        /// </summary>
        public ShellClient SignIn(string userName, string password)
        {
            var client = new ShellClient(this.Site.BaseUrl);
            var login = client.Send(HttpMethod.Post, "sitecore/login", new Dictionary<string, string> { { "username", userName }, { "password", password } }, false);
            Assert.Equal(HttpStatusCode.OK, login.Status);
            client.FormToken = Regex.Match(client.Send(HttpMethod.Get, "sitecore/shell", null, false).Body, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            return client;
        }

        public void Dispose()
        {
            this.Site.Dispose();
        }
    }

    public class ShellResponse
    {
        public HttpStatusCode Status { get; set; }

        public string Body { get; set; }

        public dynamic Json
        {
            get { return new JavaScriptSerializer().DeserializeObject(this.Body); }
        }
    }

    /// <summary>
    /// Requests with the cookies of one browser; merchandising calls go as the client pages send them: Ajax posts with
    /// the form token in the X-RequestVerificationToken header.
    /// </summary>
    public class ShellClient
    {
        private readonly HttpClient client;

        public ShellClient(string baseUrl)
        {
            this.client = new HttpClient(new HttpClientHandler { CookieContainer = this.Cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(baseUrl) };
        }

        public CookieContainer Cookies { get; } = new CookieContainer();

        public string FormToken { get; set; }

        /// <summary>
        /// Posts the form to a merchandising action; the language is en-US unless the form says otherwise.
        /// </summary>
        public ShellResponse Call(string controllerAndAction, params string[] form)
        {
            var fields = new Dictionary<string, string> { { "language", "en-US" } };
            for (var i = 0; i + 1 < form.Length; i += 2)
                fields[form[i]] = form[i + 1];
            return this.Send(HttpMethod.Post, MerchandisingSite.Merchandising + controllerAndAction, fields, true);
        }

        public ShellResponse Send(HttpMethod method, string path, Dictionary<string, string> form, bool ajax)
        {
            var request = new HttpRequestMessage(method, path);
            if (form != null)
                request.Content = new FormUrlEncodedContent(form);
            if (ajax)
            {
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
                request.Headers.Add("X-RequestVerificationToken", this.FormToken ?? string.Empty);
            }

            var response = this.client.SendAsync(request).Result;
            return new ShellResponse { Status = response.StatusCode, Body = response.Content.ReadAsStringAsync().Result };
        }
    }

    [CollectionDefinition("Merchandising")]
    public class MerchandisingCollection : ICollectionFixture<MerchandisingSite>
    {
    }
}
