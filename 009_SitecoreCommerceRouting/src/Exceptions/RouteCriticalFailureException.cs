/*
 * The exception that ends a whole route. CommerceRoute.Process raises it when a step fails
 * critically or transiently.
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
    public class RouteCriticalFailureException : Exception
    {
        protected RouteCriticalFailureException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public RouteCriticalFailureException(string message) : base(message)
        {
        }

        public RouteCriticalFailureException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public RouteCriticalFailureException()
        {
        }

        public RouteCriticalFailureException(RouteContext routeContext, CommerceRoute route, Exception innerException)
        {
            // Logged with type "CriticalRouteFailure"; the overload brackets the text, so for
            // route "Orders" and inner message "Timeout" the entry reads "[{Route='Orders'}]
            // Timeout".
            routeContext.Tracking.LogException("CriticalRouteFailure", "{Route='" + route.Name + "'}", innerException);
        }
    }
}
