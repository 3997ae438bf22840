/*
 * Builds Commerce Server catalog contexts from routing endpoints and runs a catalog XML import
 * through one. Each factory method casts the endpoint to the one type it supports and throws
 * InvalidEndpointTypeException for anything else. The agent variant talks to a named commerce site
 * directly, while the web variant calls a catalog service URI with network credentials.
 * PublishViaCatalogContext resolves the current route step's endpoint, requires the agent kind,
 * starts an import and polls it until it leaves InProgress, then either logs and throws or
 * refreshes the caches.
 */
using System;
using System.Net;
using System.Threading;
using CommerceServer.Core;
using CommerceServer.Core.Catalog;
using CatalogContext = CommerceServer.Core.Catalog.CatalogContext;
using Sitecore.Commerce.Common.Logging;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Endpoints;
using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Endpoints;
using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Exceptions;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent
{
    public class SitecoreCommerceApiManager
    {
        public static CatalogContext GetCatalogContextFromAgent(RouteContext routeContext, CommerceEndpoint endpoint)
        {
            var commerceEndpoint = endpoint as EndpointSitecoreCommerceCatalogAgent;
            if (commerceEndpoint == null)
            {
                throw new InvalidEndpointTypeException(routeContext, "EndpointSitecoreCommerceCatalogAgent", endpoint);
            }

            // The site agent is configured with no authorization mode and with the inventory
            // system ignored, so the context covers catalog data only.
            var catalogSiteAgent = new CatalogSiteAgent
            {
                SiteName = commerceEndpoint.CommerceSite,
                AuthorizationMode = AuthorizationMode.NoAuthorization,
                IgnoreInventorySystem = true
            };

            var catalogContext = CatalogContext.Create(catalogSiteAgent);
            return catalogContext;
        }

        public static CatalogContext GetCatalogContextFromWeb(RouteContext routeContext, CommerceEndpoint endpoint)
        {
            var commerceEndpoint = endpoint as EndpointSitecoreCommerceWeb;
            if (commerceEndpoint == null)
            {
                throw new InvalidEndpointTypeException(routeContext, "EndpointSitecoreCommerceWeb", endpoint);
            }

            // The service agent reaches the catalog web service at the endpoint URI,
            // authenticating with the endpoint's user name and password.
            var catalogServiceAgent = new CatalogServiceAgent(commerceEndpoint.Uri)
            {
                Credentials = new NetworkCredential(commerceEndpoint.UserName, commerceEndpoint.Password)
            };

            var catalogContext = CatalogContext.Create(catalogServiceAgent); 
            return catalogContext;
        }

        public static void PublishViaCatalogContext(string fileName, string updateDocument, RouteContext routeContext)
        {
            // The endpoint comes from whichever route step is current, so this must be called
            // while the route context points at a step that resolves to a catalog agent endpoint.
            var endpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);
            var commerceEndpoint = endpoint as EndpointSitecoreCommerceCatalogAgent;
            if (commerceEndpoint == null)
            {
                throw new InvalidEndpointTypeException(routeContext, "EndpointSitecoreCommerceCatalogAgent", endpoint);
            }


            var catalogContext = GetCatalogContextFromAgent(routeContext, commerceEndpoint);

            var options = new CatalogImportOptions
            {
                Operation = ImportOperation.ValidateAndImport
            };
            // A Full export maps to a full import; every other export type gives an incremental
            // import.
            options.Mode = routeContext.ExportType == ExportTypes.Full ? ImportMode.Full : ImportMode.Incremental;

            //Call import method
            var progress = catalogContext.ImportXml(options, fileName);
            // The loop has no upper bound: it blocks the calling thread, checking every 3 seconds,
            // and returns only once the status changes.
            while (progress.Status == CatalogOperationsStatus.InProgress)
            {
                Thread.Sleep(3000);
                progress.Refresh();
            }

            // Both Failed and CompletedWithErrors log the per-line errors, skip the cache
            // refresh and throw, so a partial import leaves the caches untouched.
            if (progress.Status == CatalogOperationsStatus.Failed || progress.Status == CatalogOperationsStatus.CompletedWithErrors)
            {
                foreach (CatalogError error in progress.Errors)
                {
                    // Each error is logged with its line number in the imported file.
                    LogManager.LogError(error.LineNumber, error.Message);
                }

                throw new InvalidOperationException("Import of file " + fileName + " finished with status " + progress.Status);
            }
            else
            {
                LogManager.Log("Import of file completed successfully");

                LogManager.Log("Refreshing Cache");
                // The catalog cache is refreshed first, then the site cache.
                catalogContext.RefreshCache();

                LogManager.Log("Refreshing Site Cache");
                catalogContext.RefreshSiteCache();
            }
        }
    }
}
