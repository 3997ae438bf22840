/*
 * Runs the child route named by the current step once for the parent's channel, in a fresh
 * RouteContext that copies the channel ID and channel object. Non-child steps are skipped, while a
 * child step without a child route name throws.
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

    [ExcludeFromCodeCoverage]
    public class SyncSitecoreCommerceChannel : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            var stepChild = routeContext.CurrentRoute.CurrentRouteStep as CommerceRouteStepChild;

            if (stepChild == null)
            {
                return;
            }

            var childRoutes = stepChild.ChildRoutes;

            if (string.IsNullOrEmpty(childRoutes))
            {
                throw new Exception("No Child Route defined");
            }

            var route = ConfigurationSynchronization.GetRoute(routeContext, childRoutes);

            var routeContextChild = new RouteContext();

            routeContextChild.SitecoreContext().ChannelId = routeContext.SitecoreContext().ChannelId;
            routeContextChild.SitecoreContext().SitecoreChannel = routeContext.SitecoreContext().SitecoreChannel;
                
            routeContextChild.CurrentRoute = route;

            // Starts the child route at its first step; a route with no steps gets null here.
            routeContextChild.CurrentRoute.CurrentRouteStep = route.RouteSteps.FirstOrDefault();

            try
            {
                route.Process(routeContextChild);

                LanvaRaManager.CreateRouteHistory(routeContextChild, route);
            }
            catch (RouteCriticalFailureException ex)
            {
                // A critical failure is logged and recorded, then rethrown wrapped with the parent
                // context and route, so it propagates up the parent route.
                routeContextChild.Tracking.LogException(routeContextChild.CorrelationId, ex);

                LanvaRaManager.CreateRouteHistory(routeContextChild, route);

                throw new RouteCriticalFailureException(routeContext, routeContext.CurrentRoute, ex);
            }
            catch (Exception ex)
            {
                // Any other exception is logged and recorded but swallowed, so the parent route
                // carries on as if the child had finished.
                routeContextChild.Tracking.LogException(routeContextChild.CorrelationId, ex);

                LanvaRaManager.CreateRouteHistory(routeContextChild, route);
            }
        }
    }
}
