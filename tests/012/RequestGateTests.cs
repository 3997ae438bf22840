/*
 * Checks the merchandising request gate over HTTP with clients signed in through the shared
 * MerchandisingSite fixture. One test reaches routes with a controller only, with an action, and
 * with an action and id. The others check the gate: no session gives 401, Ajax calls need the
 * signed-in user's own header token, form posts need the token in the body, and a GET passes
 * without one.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.1 and 012.2: the routes the initialize pipeline registers, and the gate every merchandising controller
    /// but the form scripts has.
    /// </summary>
    [Collection("Merchandising")]
    public class RequestGateTests
    {
        private const string Outdoor = "{EB37B562-FDB3-492D-B00A-4324F56C2D09}";

        private readonly MerchandisingSite site;

        public RequestGateTests(MerchandisingSite site)
        {
            this.site = site;
        }

        [Fact]
        public void RoutesReachControllerActionAndId()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            // The controller-only route answers with a JavaScript module that starts with
            // define(["sitecore"], not with JSON.
            var index = client.Send(HttpMethod.Get, MerchandisingSite.Merchandising + "DynamicFormRendering?template={19988B71-6F3D-43EB-8253-E6D451878922}&dataSource={338C79C9-EC5F-4AD9-8B4F-8CC1ED117EB4}&write=true", null, false);
            var action = client.Call("CommerceSearch/GetCatalogs");
            var withId = client.Call("CommerceSearch/GetItem/" + Outdoor);

            Assert.Equal(HttpStatusCode.OK, index.Status);
            Assert.StartsWith("define([\"sitecore\"]", index.Body.Trim());
            // The controller/action route returns the list of catalogs, which holds three.
            Assert.Equal(3, action.Json["TotalCount"]);
            Assert.Equal("Outdoor", withId.Json["catalogName"]);
            Assert.Equal("Outdoor Gear", withId.Json["catalogDisplayName"]);
        }

        [Fact]
        public void NobodySignedInGets401()
        {
            // A client built straight from the base URL has never signed in, so it has no session
            // cookie and no token.
            var anonymous = new ShellClient(this.site.Site.BaseUrl);

            var response = anonymous.Call("CommerceSearch/GetCatalogs");

            Assert.Equal(HttpStatusCode.Unauthorized, response.Status);
            // The gate rejects the call with an empty body as well as a 401.
            Assert.Equal(string.Empty, response.Body);
        }

        [Fact]
        public void AjaxPostsNeedTheHeaderTokenOfTheSignedInUser()
        {
            var merchandiser = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");
            var author = this.site.SignIn(@"sitecore\author", "author");

            // Call sends the client's FormToken as the Ajax header token, so the next two calls
            // change only that value.
            var passed = merchandiser.Call("CommerceSearch/GetCatalogs");
            // The author's token belongs to another session, so it must fail like a missing token
            // does.
            merchandiser.FormToken = author.FormToken;
            var othersToken = merchandiser.Call("CommerceSearch/GetCatalogs");
            merchandiser.FormToken = string.Empty;
            var noToken = merchandiser.Call("CommerceSearch/GetCatalogs");

            Assert.Equal(HttpStatusCode.OK, passed.Status);
            Assert.Contains("HttpAntiForgeryException", othersToken.Body);
            Assert.Contains("HttpAntiForgeryException", noToken.Body);
        }

        [Fact]
        public void FormPostsNeedTheFormTokenAndOtherVerbsPass()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");
            var path = MerchandisingSite.Merchandising + "CommerceSearch/GetCatalogs";

            // A form post carries the token as a __RequestVerificationToken field in the body, not
            // in a header.
            var withToken = client.Send(HttpMethod.Post, path, new Dictionary<string, string> { { "language", "en-US" }, { "__RequestVerificationToken", client.FormToken } }, false);
            var withoutToken = client.Send(HttpMethod.Post, path, new Dictionary<string, string> { { "language", "en-US" } }, false);
            // A GET needs no token, so it returns the plain body "true".
            var get = client.Send(HttpMethod.Get, MerchandisingSite.Merchandising + "CommerceMetadata/IsProductFamily?id={3A7DEE59-7857-4495-AAC6-EB609C4CC83C}", null, false);

            Assert.Equal(3, withToken.Json["TotalCount"]);
            Assert.Contains("HttpAntiForgeryException", withoutToken.Body);
            Assert.Equal("true", get.Body);
        }
    }
}
