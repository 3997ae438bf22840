/*
 * Exception for a route that cannot be run. The RouteContext constructor logs "Invalid Route:"
 * plus the route name to the context's tracking. It does not set the exception's Message, so
 * handlers should read the tracking log.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class InvalidRouteException : Exception
    {
        protected InvalidRouteException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public InvalidRouteException(string message) : base(message)
        {
        }

        public InvalidRouteException(string message, Exception exception) : base(message, exception)
        {
        }

        public InvalidRouteException()
        {
        }

        /// <summary>
        /// route.Name is read directly, so a null route throws before this exception exists.
        /// </summary>
        public InvalidRouteException(RouteContext routeContext, CommerceRoute route)
        {
            routeContext.Tracking.LogException("Invalid Route:" + route.Name);
        }
    }
}
