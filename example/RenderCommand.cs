using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Sitecore;
using Sitecore.Commerce.UX.Merchandising;
using Sitecore.Mvc.Presentation;
using Sitecore.Sites;

namespace Example
{
    /// <summary>
    /// render &lt;render.json&gt;: does the part of a shell page's view for the merchandising view helpers
    /// (Html.Commerce()): in the shell site's context, renders each view of the input with RenderView (the host's
    /// mvc.renderRendering pipeline renders the control its rendering item names), each breadcrumb with the
    /// Breadcrumb overload its values fit, for a rendering whose data source holds the breadcrumb's parameters,
    /// and reads AXMode. Returns the HTML of each.
    /// </summary>
    public static class RenderCommand
    {
        public static object Run(string[] args)
        {
            var input = Program.ReadInput<RenderInput>(args[0]);
            Context.Site = SiteContext.GetSite("shell");
            var commerce = new HtmlHelper(new ViewContext(), new ViewPage()).Commerce();
            var rendering = new Rendering();
            rendering["DataSource"] = input.DataSource;
            return new
            {
                Views = input.Views.Select(v => commerce.RenderView(v.PathOrId, v.DefaultValues).ToString()),
                Breadcrumbs = input.Breadcrumbs.Select(b => (b.Referrer != null ? commerce.Breadcrumb(new Uri(b.Referrer), b.TemplateId, rendering)
                    : b.ItemId != null ? commerce.Breadcrumb(b.ItemId, rendering) : commerce.Breadcrumb(b.TargetId, b.ClickPath, rendering)).ToString()),
                AXMode = commerce.AXMode(),
            };
        }

        public class RenderInput
        {
            public string DataSource { get; set; }

            public List<View> Views { get; set; }

            public List<Breadcrumb> Breadcrumbs { get; set; }
        }

        public class View
        {
            public string PathOrId { get; set; }

            public string[] DefaultValues { get; set; }
        }

        public class Breadcrumb
        {
            public string TargetId { get; set; }

            public string ClickPath { get; set; }

            public string ItemId { get; set; }

            public string Referrer { get; set; }

            public string TemplateId { get; set; }
        }
    }
}
