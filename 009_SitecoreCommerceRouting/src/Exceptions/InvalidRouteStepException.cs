/*
 * Exception for a route step that cannot be run. The RouteContext constructor logs "Invalid Route
 * Step:" plus the step name to the context's tracking. It sets neither Message nor an inner
 * exception.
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
    public class InvalidRouteStepException : Exception
    {
        protected InvalidRouteStepException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public InvalidRouteStepException(string message) : base(message)
        {
        }

        public InvalidRouteStepException(string message, Exception exception) : base(message, exception)
        {
        }

        public InvalidRouteStepException()
        {
        }

        /// <summary>
        /// Logging happens during construction, so each instance created adds one log entry.
        /// </summary>
        public InvalidRouteStepException(RouteContext routeContext, CommerceRouteStep routeStep)
        {
            routeContext.Tracking.LogException("Invalid Route Step:" + routeStep.Name);
        }
    }
}
