/*
 * The exception for a step that cannot finish. ProcessStep converts most step errors into it, and
 * CommerceRoute.Process converts it into a route failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class RouteStepCriticalFailureException : Exception
    {
        protected RouteStepCriticalFailureException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public RouteStepCriticalFailureException(string message) : base(message)
        {
        }

        public RouteStepCriticalFailureException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public RouteStepCriticalFailureException()
        {

        }

        public RouteStepCriticalFailureException(RouteContext routeContext, CommerceRouteStep routeStep, Exception innerException)
        {
            // The bracketed text already holds the step name, inner message and stack trace, and
            // the overload then appends the inner message again. For step "Load" and message
            // "boom" this gives "[Critical failure processing Step:Load Exception:boom Trace:...]
            // boom".
            routeContext.Tracking.LogException("CriticalRouteStepFailure", "Critical failure processing Step:" + routeStep.Name + " Exception:" + innerException.Message + " Trace:" + innerException.StackTrace, innerException);
        }
    }
}
