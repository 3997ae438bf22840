/*
 * Times one route run and logs how long it took. Start calls the inherited Start(string) with the
 * route name, keeps the route and context, and subscribes ActivityCompleted to the inherited
 * ActivityComplete event. When that event fires, the handler stamps the completion time on the
 * context's tracking. It then logs "Route: name Nms", using the sender's stopwatch.
 */
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Common.Telemetry;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Activities
{
    [ExcludeFromCodeCoverage]
    public class RouteActivity : BaseTelemetry
    {
        private CommerceRoute _route;
        private RouteContext _routeContext;
      
        public RouteContext RouteContext
        {
            get { return _routeContext; }
        }

        /// <summary>
        /// Caller must pass a non-null route and context. Each call adds another completion handler,
        /// so starting the same instance twice logs twice.
        /// </summary>
        public BaseTelemetry Start(RouteContext routeContext, CommerceRoute route)
        {
            Start(route.Name);
            _route = route;
            _routeContext = routeContext;

            ActivityComplete += ActivityCompleted;

            return this;
        }

        private void ActivityCompleted(object sender, System.EventArgs e)
        {
            var activity = sender as RouteActivity;

	        // The time is stamped on this instance's own context before the type check, so it is
	        // set even when the sender is not a RouteActivity.
	        _routeContext.Tracking.DateCompleted = System.DateTime.Now;

            if (activity != null)
            {
                activity.RouteContext.Tracking.LogActivity("Route: " + _route.Name + " " + activity.StopWatch.ElapsedMilliseconds + "ms");
            }
        }
    }
}
