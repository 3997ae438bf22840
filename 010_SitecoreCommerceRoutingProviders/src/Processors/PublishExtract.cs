/*
 * Publishes the rendered extract to the catalog system, then removes catalog categories that the
 * channel no longer lists. Process resolves the step's To endpoint, requires it to be an
 * EndpointSitecoreCommerceCatalogAgent, and imports the file through it. ProcessCategories then
 * opens a second catalog context on the step's first To endpoint. For each channel catalog, it
 * deletes every category whose name matches no channel category id. IEnumerableExtensions.Flatten
 * supplies the depth-first walk over each category tree.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors
{
    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Endpoints;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Exceptions;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;

    using global::CommerceServer.Core;
    using global::CommerceServer.Core.Catalog;
    using CatalogContext = global::CommerceServer.Core.Catalog.CatalogContext;

    public class PublishExtract : BaseProcessor
    {
        #region Public members

        /// <summary>
        /// Processes the specified route context.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        /// <exception cref="InvalidEndpointTypeException">Expected a catalog endpoint for the Publisher</exception>
        public override void Process(RouteContext routeContext)
        {
            var catalogEndpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext);
            var endpoint = catalogEndpoint as EndpointSitecoreCommerceCatalogAgent;
            if (endpoint == null)
            {
                // The expected-type text passed here is CatalogEndpoint, not the class name that
                // GetCatalogContextFromAgent reports.
                throw new InvalidEndpointTypeException(routeContext, "CatalogEndpoint", catalogEndpoint);
            }

            // The file path is whatever earlier steps left in routeContext.RenderedFileName; the
            // extract text is passed as the third argument.
            endpoint.PublishViaCatalogContext(routeContext, routeContext.RenderedFileName, routeContext.RenderedExtract);

            // Pruning runs only after a successful import, because PublishViaCatalogContext
            // throws on failure.
            ProcessCategories(routeContext);
        }

        /// <summary>
        /// Removes the catalog categories that the channel no longer holds.
        /// </summary>
        /// <param name="routeContext">The route context.</param>
        private static void ProcessCategories(RouteContext routeContext)
        {
            // This uses EndpointsTo[0], not the endpoint resolved in Process. If that entry is not
            // an EndpointSitecoreCommerceCatalogAgent, InvalidEndpointTypeException is thrown.
            CatalogContext catalogContext = Endpoints.EndpointSitecoreCommerceCatalogAgent.GetCatalogContextFromAgent(routeContext, routeContext.CurrentRoute.CurrentRouteStep.EndpointsTo[0]);
            var catalogs = routeContext.SitecoreContext().SitecoreChannel.Catalogs;
            foreach (var commerceCatalog in catalogs)
            {
                var productCatalog = catalogContext.GetCatalog(commerceCatalog.Name);
                // A channel catalog with no catalog of that name in the catalog system is skipped.
                if (productCatalog != null)
                {
                    var commerceCategories = routeContext.SitecoreContext().SitecoreChannel.Categories;
                    // The walk starts at the root's direct children, so the root category itself
                    // is never a deletion candidate.
                    var categories = productCatalog.GetRootCategory().ChildCategories;

                    // Flatten walks depth first: root children A (holding A1) and B give A, A1, B.
                    // ToList takes that snapshot before any DeleteCategory call.
                    var existingCategories = categories.Flatten(c => c.ChildCategories).ToList<Category>();
                    foreach (var productCatalogCategory in existingCategories)
                    {
                        // The channel category Id is compared with the catalog category Name,
                        // ignoring case, so Shoes and shoes match. A category is deleted when no
                        // channel category matches it.
                        if (commerceCategories.FirstOrDefault(c => string.Equals(c.Id, productCatalogCategory.Name, StringComparison.OrdinalIgnoreCase)) == null)
                        {
                            productCatalog.DeleteCategory(productCatalogCategory.Name);
                        }
                    }
                }
            }
        }


        #endregion Public members
    }
    /// <summary>
    /// Flatten yields each item before its descendants, recursing through childrenSelector. The
    /// sequence is lazy, and the nesting depth sets the recursion depth. A null returned by
    /// childrenSelector throws once it is enumerated.
    /// </summary>
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childrenSelector)
        {
            foreach (var item in source)
            {
                yield return item;
                foreach (var child in childrenSelector(item).Flatten(childrenSelector))
                {
                    yield return child;
                }
            }
        }
    }

}
