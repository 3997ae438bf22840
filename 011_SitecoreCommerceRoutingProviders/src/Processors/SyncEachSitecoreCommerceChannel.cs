/*
 * Runs a child route once for every channel in the current context, each time in a fresh
 * RouteContext that carries that channel and its external ID. Steps that are not
 * CommerceRouteStepChild are skipped silently.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Exceptions;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public class SyncEachSitecoreCommerceChannel : BaseProcessor
    {
        [ExcludeFromCodeCoverage]
        public override void Process(RouteContext routeContext)
        {
            var stepChild = routeContext.CurrentRoute.CurrentRouteStep as CommerceRouteStepChild;

            if (stepChild == null)
            {
                return;
            }

            var childRoutes = stepChild.ChildRoutes;

            var route = ConfigurationSynchronization.GetRoute(routeContext, childRoutes);

            foreach (var item in routeContext.SitecoreContext().Channels)
            {
                var routeContextChild = new RouteContext();

                routeContextChild.SitecoreContext().ChannelId = item.ExternalId;

                try
                {                

                    routeContextChild.SitecoreContext().SitecoreChannel = item;

                    routeContextChild.CurrentRoute = route;

                    // The same route object serves every channel, so its current step is reset to
                    // the first step before each run; without this, a later channel would start
                    // where the previous one ended.
                    routeContextChild.CurrentRoute.CurrentRouteStep = routeContextChild.CurrentRoute.RouteSteps.FirstOrDefault();

                    route.Process(routeContextChild);

                    LanvaRaManager.CreateRouteHistory(routeContextChild, route);
                }
                catch (RouteCriticalFailureException ex)
                {
                    // A history entry is written on success and on both failure paths. Any failure
                    // is rethrown, critical ones wrapped with the child context, which stops the
                    // remaining channels.
                    LanvaRaManager.CreateRouteHistory(routeContextChild, route);
                    throw new RouteCriticalFailureException(routeContextChild, routeContextChild.CurrentRoute, ex);
                }
                catch (Exception ex)
                {
                    routeContextChild.Tracking.LogException(routeContextChild.CorrelationId, ex);

                    LanvaRaManager.CreateRouteHistory(routeContextChild, route);

                    throw;
                }
            }
        }
    }
}
