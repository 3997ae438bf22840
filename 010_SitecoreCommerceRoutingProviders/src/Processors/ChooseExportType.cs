/*
 * Picks the Razor template name from the route's export type and stores it in
 * routeContext.RenderTemplateName for the render step. Full maps to Template_Catalog, and any
 * other value maps to Template_Catalog_Incremental.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors
{
    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Common.Routing;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;

    public class ChooseExportType : BaseProcessor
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
                // The log text is chosen from ExportType alone; no synchronization history is read
                // here.
                LogManager.Log("Channel has never been synchronized:" + routeContext.SitecoreContext().SitecoreChannel.ExternalId);
                routeContext.RenderTemplateName = "Template_Catalog";
            }
            else
            {
                LogManager.Log("Channel has been synchronized:" + routeContext.SitecoreContext().SitecoreChannel.ExternalId);
                routeContext.RenderTemplateName = "Template_Catalog_Incremental";
            }

            // The compiled template returned here is discarded; RenderExtract fetches it again by
            // RenderTemplateName.
            TemplateManager.GetCompiledTemplate(routeContext.RenderTemplateName);
        }

        #endregion Overrides of BaseProcessor

        #endregion Public members
    }
}
