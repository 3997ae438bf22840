/*
 * The exception for a route step that has no endpoint on the requested side.
 * CommerceRouteStep.ProcessStep wraps it in a step-critical failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class NoEndpointFoundException : Exception
    {
        protected NoEndpointFoundException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public NoEndpointFoundException(string message) : base(message)
        {
        }

        public NoEndpointFoundException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public NoEndpointFoundException()
        {
        }

        /// <summary>
        /// Writes "No endpoint found:" plus the message to the context's tracking log but passes
        /// nothing to the base, so the text is kept only in the log.
        /// </summary>
        public NoEndpointFoundException(RouteContext routeContext, string message)
        {
            routeContext.Tracking.LogException("No endpoint found:" + message);
        }
    }
}
