/*
 * Fetches the client scripts that the DynamicFormRendering actions generate and reduces each to
 * its component name and its editFunctionBody array of three-element field entries. The queries
 * choose a template, field mappings, sections, fields, exclusions and the write flag. A second
 * test starts a copy of the site with the external-catalog setting turned on and checks which
 * fields drop out.
 */
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Tests.Support;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.15 form scripts: client modules listing the writeable fields of a form.
    /// </summary>
    [Collection("Merchandising jobs")]
    public class FormScriptTests
    {
        private const string Form = MerchandisingSite.Merchandising + "DynamicFormRendering/";

        /// <summary>
        /// The data-source part of the query string, reused by every request, including the
        /// inventory forms.
        /// </summary>
        private const string Mappings = "&dataSource={338C79C9-EC5F-4AD9-8B4F-8CC1ED117EB4}";

        private const string Tent = "?template={6C7CB942-1990-42C0-94D0-36580173A0C1}" + Mappings;

        private readonly MerchandisingSite site;

        public FormScriptTests(MerchandisingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// The component a script registers and the fields of its editFunctionBody.
        /// </summary>
        private static string Script(WebSite site, string pathAndQuery)
        {
            // A new ShellClient that has not signed in sends a plain GET, without the Ajax or
            // anti-forgery headers.
            var script = new ShellClient(site.BaseUrl).Send(HttpMethod.Get, Form + pathAndQuery, null, false).Body;
            Assert.StartsWith("define([\"sitecore\"]", script.Trim());
            // When a pattern does not match, Groups[1].Value is empty, so the missing part shows
            // as an empty string beside the space.
            return Regex.Match(script, "createComponent\\(\"(\\w+)\"").Groups[1].Value + " " + Regex.Match(script, "\"editFunctionBody\", (\\[.*\\])").Groups[1].Value;
        }

        [Fact]
        public void FormScriptsListTheWriteableFieldsOfTheirSectionsTemplateOrInventoryForm()
        {
            // The exclusions take PrimaryParentCategory, Images and Description out of the list,
            // leaving ListPrice, Brand and Capacity.
            Assert.Equal("FormRenderer [['ListPrice','ListPrice','value'], ['Brand','Brand','text'], ['Capacity','Capacity','text']]", Script(this.site.Site, "Index" + Tent + "&targetId={220C3F55-EB71-4902-BCE4-274C22016A53}&write=true&sections=Commerce&exclusions=PrimaryParentCategory|Images|Description&lang=en-US"));
            // write=false gives an empty field list.
            Assert.Equal("FormRenderer []", Script(this.site.Site, "Index" + Tent + "&write=false"));
            // The result follows the template's order rather than the requested
            // Brand|ListPrice|Color, and Color is absent.
            Assert.Equal("TentBase [['ListPrice','ListPrice','value'], ['Brand','Brand','text']]", Script(this.site.Site, "BaseFields" + Tent + "&fields=Brand|ListPrice|Color&scriptName=TentBase&lang=en-US"));
            Assert.Equal("InventoryFormRenderer [['Region','Region','text']]", Script(this.site.Site, "InventoryFields?itemId=Default&write=true" + Mappings));
            Assert.Equal("InventorySkuFormRenderer [['Aisle','Aisle','text']]", Script(this.site.Site, "InventorySkuFields?itemId={220C3F55-EB71-4902-BCE4-274C22016A53}&write=true" + Mappings));
            // Only write=true enables fields; "yes" gives an empty list.
            Assert.Equal("InventorySkuFormRenderer []", Script(this.site.Site, "InventorySkuFields?itemId={220C3F55-EB71-4902-BCE4-274C22016A53}&write=yes" + Mappings));
        }

        [Fact]
        public void FieldsManagedByTheExternalCommerceSystemAreLeftOutWhileItManagesTheCatalogs()
        {
            // Works on a copy of the site folder so the extra setting leaves the shared site
            // unchanged.
            var folder = WebSite.CopySite(Path.Combine(WebSite.RepositoryRoot, "site", "cms"));
            File.WriteAllText(Path.Combine(folder, "App_Config", "Include", "zz.ExternalCatalogs.config"), "<configuration><sitecore><settings><setting name=\"CatalogsManagedByExternalCommerceSystem\" value=\"true\" /></settings></sitecore></configuration>");
            using (var external = new WebSite(folder))
            {
                // With the setting on, ListPrice is left out and the other fields stay.
                Assert.Equal("FormRenderer [['Brand','Brand','text'], ['Capacity','Capacity','text']]", Script(external, "Index" + Tent + "&write=true&exclusions=PrimaryParentCategory|Images|Description"));
                Assert.Equal("TentBase [['Brand','Brand','text']]", Script(external, "BaseFields" + Tent + "&fields=Brand|ListPrice&scriptName=TentBase"));
            }
        }
    }
}
