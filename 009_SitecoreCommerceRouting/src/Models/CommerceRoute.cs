/*
 * Runs a route's steps in list order inside a telemetry scope. It sets itself as the context's
 * CurrentRoute, skips steps that are disabled or outside their validity window, and calls
 * ProcessStep on each remaining step. The first failure stops the route. Step-critical and
 * transient failures are rethrown as route-critical, an AggregateException is logged and rethrown
 * unchanged, and any other exception becomes a step-critical failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Common.Extensions;
using Sitecore.Commerce.Common.Telemetry;
using Sitecore.Commerce.Routing.Activities;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Exceptions;
using Sitecore.Commerce.Routing.Processors;

namespace Sitecore.Commerce.Routing.Models
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class CommerceRoute
    {
        /// <summary>
        /// Exposed only through the getter, so callers fill the list in place; its order is the
        /// execution order.
        /// </summary>
        private readonly List<CommerceRouteStep> _routeSteps = new List<CommerceRouteStep>();

        public string Id { get; set; }
        public bool IsInvalid { get; set; }

        public string Name { get; set; }
        public string Path { get; set; }
        public string Template { get; set; }
        public List<CommerceRouteStep> RouteSteps
        {
            get { return _routeSteps; }
        }

        public CommerceRouteStep CurrentRouteStep { get; set; }

        public void Process(RouteContext routeContext)
        {
            // Must come first because the telemetry start and every endpoint resolution read
            // CurrentRoute from the context.
            routeContext.CurrentRoute = this;
            using (BaseTelemetry routeTelemetry = new RouteActivity().Start(routeContext, routeContext.CurrentRoute))
            {
                foreach (var routeStep in RouteSteps)
                {
                    if (!ValidateRouteStep(routeStep))
                    {
                        routeContext.Tracking.LogActivity("Skipped disabled Route Step - Route:" + Name + " Step:" + routeStep.Name);
                        continue;
                    }

                    // Set before ProcessStep so that code resolving endpoints through this route
                    // finds the step being run.
                    CurrentRouteStep = routeStep;

                    try
                    {
                        using (new RouteStepActivity().Start(routeContext, routeStep))
                        {
                            routeStep.ProcessStep(routeContext);
                        }
                    }
                    catch (Commerce.Common.Exceptions.ExceptionTypeNotFound exception)
                    {
                        var commerceRouteStepException = new RouteStepCriticalFailureException(routeContext, routeStep, exception);
                        throw commerceRouteStepException;
                    }
                    catch (RouteStepCriticalFailureException exception)
                    {
                        // Most errors inside ProcessStep arrive here already wrapped, so almost
                        // any step failure surfaces as a route-critical failure naming this route.
                        var routeException = new RouteCriticalFailureException(routeContext, this, exception);
                        throw routeException;
                    }
                    catch (RouteStepTransientFailureException exception)
                    {
                        // A transient failure, which ProcessStep raises for SqlException, also
                        // ends the route as critical; there is no retry here.
                        var routeException = new RouteCriticalFailureException(routeContext, this, exception);
                        throw routeException;
                    }
                    catch (Exception exception)
                    {
                        if (exception is AggregateException)
                        {
                            // The overload takes (type, message, exception), so the correlation id
                            // becomes the activity type, "AggregateException" becomes the
                            // bracketed message, and the inner exception supplies the rest.
                            routeContext.Tracking.LogException(routeContext.CorrelationId, "AggregateException", exception.InnerException);
                            throw;
                        }

                        var routeStepException = new RouteStepCriticalFailureException(routeContext, routeStep, exception);
                        throw routeStepException;
                    }
                }
            }
        }

        /// <summary>
        /// A step runs only if it is enabled and, when both bounds are set, the local time falls in
        /// range. If either bound is DateTime.MinValue, the window is ignored; for example,
        /// ValidFrom set with ValidTo unset still runs.
        /// </summary>
        private bool ValidateRouteStep(CommerceRouteStep routeStep)
        {
            if (!routeStep.Enabled)
                return false;

            if (routeStep.ValidFrom != DateTime.MinValue && routeStep.ValidTo != DateTime.MinValue &&
                !DateTime.Now.IsInRange(routeStep.ValidFrom, routeStep.ValidTo))
                return false;

            return true;
        }
    }
}
