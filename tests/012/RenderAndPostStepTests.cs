/*
 * Runs the example program under mono for its render and poststep commands and compares the JSON
 * it prints with the expected markup and items. Example quotes every argument and runs from the
 * repository root so the relative sample paths resolve. The render test checks view markup, five
 * breadcrumb trails and the AXMode flag. The post-step test checks the items installed from a
 * French localization file.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Tests.Support;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.16 the view helpers and user-control renderings, and 012.17 the package post-step, as the example's
    /// render and poststep commands do the host's part, with the README's samples.
    /// </summary>
    public class RenderAndPostStepTests
    {
        /// <summary>
        /// The example's standard output from its first line starting with "{", as JSON.
        /// </summary>
        private static dynamic Example(params string[] args)
        {
            var program = Path.Combine(WebSite.RepositoryRoot, "example", "bin", "Debug", "net48", "Example.exe");
            // Each argument is wrapped in double quotes, so paths and the type name with its comma
            // and space each stay one argument.
            var start = new ProcessStartInfo("mono", "\"" + program + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = WebSite.RepositoryRoot,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                // Standard error is redirected and drained asynchronously, so a full error pipe
                // cannot block the child while standard output is read to the end.
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // If the output begins with "{" and no earlier newline-brace exists, IndexOf
                // returns -1 and the +1 makes it 0, so the whole output is parsed.
                return new JavaScriptSerializer().DeserializeObject(output.Substring(output.IndexOf("\n{") + 1));
            }
        }

        [Fact]
        public void ViewHelpersRenderTheBreadcrumbsAndTheControlsOfTheirRenderingItems()
        {
            // The sample path is relative to the working directory set in Example.
            var result = Example("render", "example/samples/render.json");

            Assert.Equal(new object[]
            {
                "<div class=\"sc-GeneralDynamicFormRendering\" data-sc-totalcolumnwidth=\"9\"></div>",
                "<div class=\"sc-FieldRendering\"></div>",
                "<div class=\"sc-InventoryFormRendering\" data-sc-totalcolumnwidth=\"6\"></div>",
                "<div class=\"sc-InventorySkuFormRendering\" data-sc-totalcolumnwidth=\"12\"></div>",
            }, result["Views"]);
            const string Home = "<ul class='commerce-breadcrumb'><li class='cs-home'><a href='/sitecore/client/Applications/MerchandisingManager/Dashboard'>Merchandising</a></li>";
            const string Outdoor = "<li><a href=\"/sitecore/client/Applications/MerchandisingManager/Catalog?target={EB37B562-FDB3-492D-B00A-4324F56C2D09}\">Outdoor Gear</a></li>";
            const string Tents = "<li><a href=\"/sitecore/client/Applications/MerchandisingManager/Category?target={09A53AF4-A984-428A-9CAD-492D0245A7E8}\">Tents</a></li>";
            // The first trail is for a product under Outdoor and Tents; its last crumb links to
            // "#".
            Assert.Equal(Home + Outdoor + Tents + "<li><a href=\"#\">Two-Person Tent</a></li></ul>", result["Breadcrumbs"][0]);
            // For a category, the catalog link gains an encoded "&amp;p=" parameter with the
            // catalog id, inserted before the href's closing quote.
            Assert.Equal(Home + Outdoor.Replace("}\"", "}&amp;p={EB37B562-FDB3-492D-B00A-4324F56C2D09}\"") + "<li><a href=\"#\">Tents</a></li></ul>", result["Breadcrumbs"][1]);
            Assert.Equal(Home + "<li><a href=\"#\">Search</a></li></ul>", result["Breadcrumbs"][2]);
            Assert.Equal(Home + Outdoor + Tents + "<li><a href=\"#\">New product</a></li></ul>", result["Breadcrumbs"][3]);
            // The item name is HTML-encoded, so its angle brackets become &lt; and &gt;.
            Assert.Equal(Home + "<li><a href=\"#\">tent &lt;2p&gt;</a></li></ul>", result["Breadcrumbs"][4]);
            Assert.False(result["AXMode"]);
        }

        [Fact]
        public void PostStepInstallsTheLocalizationFilesOfItsFolder()
        {
            // Arguments: the command, the assembly-qualified type name of the post step, and the
            // localization file to install.
            var result = Example("poststep", "Sitecore.Commerce.UX.Merchandising.InstallPostStep, Sitecore.Commerce.UX.Merchandising", "example/samples/Temp/MerchManager/fr-FR.xml");

            Assert.Equal("/sitecore/client/Applications/MerchandisingManager/CustomCatalog/PageSettings/Rules/Inclusion", result["Items"][0]["Path"]);
            Assert.Equal("Inclure [catalog], [category], [product] ou [variant]", result["Items"][0]["Fields"]["Text"]);
            // The file yields three items; only the first is checked in detail.
            Assert.Equal(3, result["Items"].Length);
            Assert.Equal(new object[] { "fr-FR" }, result["Languages"]);
        }
    }
}
