namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Endpoints
{
    using global::Sitecore.Commerce.Common.Logging;
    using global::Sitecore.Commerce.Routing.Contexts;
    using global::Sitecore.Commerce.Routing.Endpoints;
    using global::Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Exceptions;
    using global::Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors;

    using global::CommerceServer.Core;
    using global::CommerceServer.Core.Catalog;
    using CatalogContext = global::CommerceServer.Core.Catalog.CatalogContext;
    using System.Threading;
    using System;
    using System.Linq;
    /// <summary>
    /// Defines an endpoint to sync content to Sitecore Commerce.
    /// </summary>
    /// <seealso cref="global::Sitecore.Commerce.Routing.Endpoints.CommerceEndpoint" />
    public class EndpointSitecoreCommerceCatalogAgent : CommerceEndpoint
    {
        #region Public members
        /// <summary>
        /// Gets or sets the commerce site.
        /// </summary>
        /// <value>
        /// The commerce site.
        /// </value>
        public string CommerceSite { get; set; }

        /// <summary>
        /// Gets or sets the working directory.
        /// </summary>
        /// <value>
        /// The working directory.
        /// </value>
        public string FileWorkingPath { get; set; }

        /// <summary>
        /// Gets or sets the archive directory.
        /// </summary>
        /// <value>
        /// The archive directory.
        /// </value>
        public string FileArchivePath { get; set; }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the type of the export.
        /// </summary>
        /// <value>
        /// The type of the export.
        /// </value>
        public ExportTypes ExportType { get; set; }

        /// <summary>
        /// Gets the catalog context from the endpoint properties.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        /// <param name="endpoint">The endpoint.</param>
        /// <returns>System.Object.</returns>
        /// <exception cref="InvalidEndpointTypeException">Expected Commerce endpoint</exception>
        public static CatalogContext GetCatalogContextFromAgent(RouteContext routeContext, CommerceEndpoint endpoint)
        {
            // Callers may pass any CommerceEndpoint, so only this endpoint type is accepted.
            var catalogEndpoint = endpoint as EndpointSitecoreCommerceCatalogAgent;
            if (catalogEndpoint == null)
            {
                throw new InvalidEndpointTypeException(routeContext, typeof(EndpointSitecoreCommerceCatalogAgent).Name, endpoint);
            }

            // Each call builds a new catalog context for the endpoint's commerce site, with
            // thread-context authorization and no inventory system.
            var context = new CatalogSiteAgent { SiteName = catalogEndpoint.CommerceSite, AuthorizationMode = AuthorizationMode.ThreadContext, IgnoreInventorySystem = true };
            var agent = CatalogContext.Create(context);
            return agent;
        }

        /// <summary>
        /// Publishes the via catalog context.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="updateDocument">The update document.</param>
        public void PublishViaCatalogContext(RouteContext routeContext, string fileName, string updateDocument)
        {
            CatalogContext catalogContext = EndpointSitecoreCommerceCatalogAgent.GetCatalogContextFromAgent(routeContext, this);
            // A Complete export imports in full mode and also imports schema changes, while every
            // other export type imports incrementally with AddAndUpdate.
            var optionsMode = ImportMode.Incremental;
            if (routeContext.ExportType == ExportTypes.Full)
            {
                optionsMode = ImportMode.Full;
            }

            var options = new CatalogImportOptions
            {
                Operation = ImportOperation.AddAndUpdate,
                Mode = optionsMode,
                ImportSchemaChanges = (routeContext.ExportType == ExportTypes.Full),
            };

            // The updateDocument argument is not used here, because the import reads only the file
            // at fileName.
            var progress = catalogContext.ImportXml(options, fileName);

            // Wait for done
            while (progress.Status == CatalogOperationsStatus.Working)
            {
                // The status is polled every three seconds until it is no longer Working, and
                // there is no timeout, so a stuck import blocks this thread.
                Thread.Sleep(3000);
                progress.Refresh();
            }

            // On a cancelled or failed import, each error is logged and the method returns without
            // refreshing caches, so callers see no exception.
            if (progress.Status == CatalogOperationsStatus.Cancelling || progress.Status == CatalogOperationsStatus.Failed)
            {
                foreach (CatalogError error in progress.Errors)
                {
                    LogManager.LogError(error.LineNumber, error.Message);
                }

                return;
            }

            LogManager.Log("Import of file completed successfully");

            LogManager.Log("Refreshing Cache");
            // The caches are refreshed only after a successful import, so readers do not see stale
            // catalog data.
            catalogContext.RefreshCache();

            LogManager.Log("Refreshing Site Cache");
            catalogContext.RefreshSiteCache();
        }
        #endregion Public members
    }
}
