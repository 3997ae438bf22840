/*
 * Times one route step and logs how long it took. Start calls the inherited Start(string) with the
 * step name, keeps the step and context, and subscribes ActivityCompleted to ActivityComplete. The
 * handler logs the step's elapsed milliseconds.
 */
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Common.Telemetry;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Activities
{
    [ExcludeFromCodeCoverage]
    public class RouteStepActivity : BaseTelemetry
    {
        private RouteContext _routeContext;
        private CommerceRouteStep _step;
      
        public RouteContext RouteContext
        {
            get { return _routeContext; }
        }

        public BaseTelemetry Start(RouteContext routeContext, CommerceRouteStep step)
        {
            Start(step.Name);
            _step = step;
            _routeContext = routeContext;

            ActivityComplete += ActivityCompleted;

            return this;
        }

        private void ActivityCompleted(object sender, System.EventArgs e)
        {
            var activity = sender as RouteStepActivity;

            // Unlike RouteActivity, no completion time is stamped, and nothing happens when the
            // sender is of another type.
            if (activity == null)
            {
                return;
            }

            // The route name is read from the context's CurrentRoute when the event fires, not
            // when Start was called.
            activity.RouteContext.Tracking.LogActivity("Route Step - Route: " + _routeContext.CurrentRoute.Name + " Step:" + _step.Name + " " + activity.StopWatch.ElapsedMilliseconds + "ms");
        }
    }
}
