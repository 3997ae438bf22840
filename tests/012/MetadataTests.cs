/*
 * Checks the merchandising metadata look-ups against the sample items and catalog data, and checks
 * how the request language is chosen. The first test posts through Call, which always adds the
 * form field language=en-US, while its client also carries a commerceLang cookie of fr-FR. The
 * second test uses Send instead, so neither a language field nor a cookie is present and the
 * context language applies.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.13 metadata look-ups: help items, templates, languages, currencies, source and dependent catalogs,
    /// eligible id properties and the flags.
    /// </summary>
    [Collection("Merchandising jobs")]
    public class MetadataTests
    {
        /// <summary>
        /// Ids of sample items shared by both tests; the constant names state which item each
        /// assertion expects.
        /// </summary>
        private const string Outdoor = "{EB37B562-FDB3-492D-B00A-4324F56C2D09}";

        private const string TwoPersonTent = "{3A7DEE59-7857-4495-AAC6-EB609C4CC83C}";

        private const string GiftCard = "{B6F50CE8-832C-4AC6-896A-130A69BA3BFE}";

        private readonly MerchandisingSite site;

        public MetadataTests(MerchandisingSite site)
        {
            this.site = site;
        }

        [Fact]
        public void MetadataLookUpsAnswerFromTheItemsAndTheCatalogServer()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");
            client.Cookies.Add(new Cookie("commerceLang", "fr-FR", "/", "127.0.0.1"));
            // Wraps Call for the CommerceMetadata controller and deserializes the reply; actions
            // without form fields get an empty array.
            System.Func<string, string[], dynamic> call = (action, form) => client.Call("CommerceMetadata/" + action, form).Json;

            Assert.Equal("/help/merchandising/catalogs", call("GetHelpItems", new string[0])["Items"][0]["Base Url"]);
            Assert.Equal("Outdoor Category", call("GetCategoryTemplates", new string[0])["Items"][0]["displayName"]);
            Assert.Equal(2, call("GetProductTemplate", new string[0])["TotalCount"]);
            // This action answers a bare JSON string, the template id, rather than an Items list.
            Assert.Equal("{02237C1F-967F-4350-8500-0512514A7CE4}", call("GetVariantTemplate", new[] { "id", TwoPersonTent }));
            Assert.Equal("fr-FR", call("GetCatalogLanguages", new[] { "id", Outdoor })["Items"][1]["language"]);
            Assert.Equal("fr-FR", call("GetLanguagesByLcids", new[] { "lcids", "1036" })["Items"][0]["language"]);
            // 1036 is the lcid that GetLanguagesByLcids resolves to fr-FR on the line above, the
            // same language as the cookie.
            Assert.Equal("1036", call("GetDefaultLanguage", new string[0])["Items"][0]["culture"]);
            Assert.Equal("French (Canada)", call("GetLanguages", new[] { "searchTerm", "canada" })["Items"][1]["displayName"]);
            // Currencies and eligible id properties are checked by substring on the raw body
            // rather than by index.
            Assert.Contains("\"Code\":\"EUR\"", client.Call("CommerceMetadata/GetAvailableCurrencies").Body);
            Assert.Equal("Outdoor", call("GetSourceCatalogs", new[] { "id", "{C6B9236F-F0B7-4A98-AC0E-86235A6FA3DE}" })["Items"][0]["catalogName"]);
            Assert.Equal("Summer Sale", call("GetDependentCatalogs", new[] { "id", Outdoor })["Items"][0]["catalogName"]);
            Assert.Contains("\"Name\":\"Brand\"", client.Call("CommerceMetadata/GetEligibleProductIdProperties").Body);
            Assert.Contains("\"Name\":\"Color\"", client.Call("CommerceMetadata/GetEligibleVariantIdProperties").Body);

            var flags = new[]
            {
                client.Call("CommerceMetadata/DisplayPreviewButton", "itemId", GiftCard).Body,
                client.Call("CommerceMetadata/DisplayPreviewButton", "itemId", TwoPersonTent).Body,
                client.Call("CommerceMetadata/DoesProductHaveInventory", "id", GiftCard).Body,
                client.Call("CommerceMetadata/DoesProductHaveInventory", "id", TwoPersonTent).Body,
                client.Call("CommerceMetadata/IsProductFamily", "id", TwoPersonTent).Body,
                client.Call("CommerceMetadata/DoesVariantHaveInventory", "id", "{F11D349B-C086-42F4-8EC6-C6E6AD6ABB6C}").Body,
                client.Call("CommerceMetadata/IsVirtualCatalog", "id", "{C6B9236F-F0B7-4A98-AC0E-86235A6FA3DE}").Body,
                client.Call("CommerceMetadata/IsVirtualCatalog", "id", Outdoor).Body,
            };
            // Each flag action answers a plain true or false body; the expected values follow the
            // order of the calls above.
            Assert.Equal(new[] { "true", "false", "true", "false", "true", "true", "true", "false" }, flags);
        }

        [Fact]
        public void OnAFirstVisitWithoutLanguageOrLanguageCookieTheContextLanguageIsUsed()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");
            // Posts only the id field through Send, so no language field is added the way Call
            // adds one, and no commerceLang cookie was set on this client.
            System.Func<string, string, dynamic> call = (action, id) => client.Send(HttpMethod.Post, MerchandisingSite.Merchandising + action, new Dictionary<string, string> { { "id", id } }, true).Json;

            // With neither a language field nor a cookie, en-US is expected from the context
            // language.
            Assert.Equal("en-US", call("CommerceMetadata/GetDefaultLanguage", string.Empty)["Items"][0]["language"]);
            Assert.Equal("Outdoor Gear", call("CommerceSearch/GetItem", TwoPersonTent)["catalogDisplayName"]);
            Assert.Contains("Season (Outdoor Category)", ((object[])call("Workspace/AllColumns", string.Empty)["Items"]).Select(c => ((dynamic)c)["DisplayName"]));
        }
    }
}
