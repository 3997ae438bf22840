/*
 * Checks template rendering from real files and RouteContext's deterministic GUID helper. The
 * rendering test writes a parent and a child .cshtml into a unique temp folder and points the
 * static TemplateManager.TemplatePath at it. It then compiles the parent and renders it with a
 * context as Model; the parent calls back into the context to XML-encode text and render the
 * child.
 */
using System.IO;
using Sitecore.Commerce.Common.Routing;
using Sitecore.Commerce.Routing.Contexts;
using Xunit;

namespace Tests.Routing
{
    public class TemplateAndGuidTests
    {
        [Fact]
        public void RendersATemplateFileWithAModelAndAChildTemplate()
        {
            var folder = Path.Combine(Path.GetTempPath(), "templates-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Catalog.cshtml"),
                "@{ var ctx = (Sitecore.Commerce.Routing.Contexts.RouteContext)Model; }<catalog name=\"@ctx.XmlEncode(ctx.RenderedFileName)\">@ctx.RenderChildTemplate(\"Line\", ctx.ChannelId)</catalog>");
            File.WriteAllText(Path.Combine(folder, "Line.cshtml"), "<line>@Model</line>");
            // TemplatePath is static, so this setting stays in effect after the test ends.
            TemplateManager.TemplatePath = folder + "\\";

            var context = new RouteContext { RenderedFileName = "A&B", ChannelId = "42" };
            var template = TemplateManager.GetCompiledTemplate("Catalog");

            // "A&B" is encoded to "A&amp;B", and the child receives ChannelId "42" as its Model.
            Assert.Equal("<catalog name=\"A&amp;B\"><line>42</line></catalog>", template.Render(context));
            Assert.Contains("class GeneratedTemplate", template.SourceCode);
            // A missing child template yields null from the context, while a missing top-level
            // template throws.
            Assert.Null(context.RenderChildTemplate("Missing", 1));
            Assert.Throws<FileNotFoundException>(() => TemplateManager.GetCompiledTemplate("Missing"));
        }

        [Fact]
        public void DeterministicGuidFollowsRfc4122Version5()
        {
            var context = new RouteContext();

            Assert.Equal("0bf44392-9e70-50fc-b5f0-d88fc1bb3b17", context.GetDeterministicGuid("Catalog-1"));
            // The same name gives the same value from separate contexts, so no per-instance state
            // feeds the result.
            Assert.Equal(context.GetDeterministicGuid("Catalog-1"), new RouteContext().GetDeterministicGuid("Catalog-1"));
            Assert.NotEqual(context.GetDeterministicGuid("Catalog-1"), context.GetDeterministicGuid("Catalog-2"));
        }
    }
}
