/*
 * Resolves the current route step to its web API endpoint, then reads the current route and the
 * context's Sitecore channel. It finishes by writing one activity entry to the route's tracking
 * log.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

    public class ClearRouteHistory : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            var endpoint =
                routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext)
                    .AsWebApi(routeContext);

            var route = routeContext.CurrentRoute;

            var sitecoreChannel = routeContext.SitecoreContext().SitecoreChannel;

            routeContext.Tracking.LogActivity("ClearRouteHistory: Processor not yet implemented");
        }
    }
}
