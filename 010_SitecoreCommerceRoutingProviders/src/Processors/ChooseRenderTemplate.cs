/*
 * Sets routeContext.RenderTemplateName from the export type: Full gives Template_Catalog_Full, and
 * any other value gives Template_Catalog_Incremental. It also points TemplateManager at the
 * Templates folder under the application base directory before looking up the chosen template.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors
{
    using System;

    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Common.Routing;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;



    /// <summary>
    /// Decides what template should be used for the next wave of rendering
    /// </summary>
    /// <seealso cref="global::Sitecore.Commerce.Routing.Processors.BaseProcessor" />
    public class ChooseRenderTemplate : BaseProcessor
    {
        #region Public members

        #region Overrides of BaseProcessor

        /// <summary>
        /// Processes the specified route context.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        public override void Process(RouteContext routeContext)
        {
            if (routeContext.ExportType == ExportTypes.Full)
            {
                // As in the else branch, the message depends only on ExportType, not on any
                // recorded sync state.
                LogManager.Log("Channel has never been synchronized:" + routeContext.SitecoreContext().SitecoreChannel.ExternalId);
                routeContext.RenderTemplateName = "Template_Catalog_Full";
            }
            else
            {
                LogManager.Log("Channel has been synchronized:" + routeContext.SitecoreContext().SitecoreChannel.ExternalId);
                routeContext.RenderTemplateName = "Template_Catalog_Incremental";
            }
            // TemplatePath is assigned on the TemplateManager type, so it stays set for later
            // lookups, RenderExtract's included. It is assigned before the call below runs. With
            // base directory C:\App\ the path becomes C:\App\Templates\.
            TemplateManager.TemplatePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Templates\");
            // The returned template is not kept here; only the name stored in the context travels
            // on to later steps.
            TemplateManager.GetCompiledTemplate(routeContext.RenderTemplateName);
        }

        #endregion Overrides of BaseProcessor

        #endregion Public members
    }
}
