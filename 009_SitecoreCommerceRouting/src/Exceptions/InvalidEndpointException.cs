/*
 * Two exceptions for endpoint problems, one for an empty request and one for an unexpected
 * endpoint type. Each has the standard constructors plus one taking a RouteContext. That
 * constructor writes a message to the context's tracking log instead of passing it to the base
 * class, so Message keeps its default text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Endpoints;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class EmptyEndpointRequestedException : Exception
    {
        protected EmptyEndpointRequestedException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public EmptyEndpointRequestedException(string message) : base(message)
        {
        }

        public EmptyEndpointRequestedException(string message, Exception exception) : base(message, exception)
        {
        }

        public EmptyEndpointRequestedException()
        {
        }

        /// <summary>
        /// Logs a fixed message; nothing about the request is recorded.
        /// </summary>
        public EmptyEndpointRequestedException(RouteContext routeContext)
        {
            routeContext.Tracking.LogException("Empty Endpoint Requested");
        }
    }

    [ExcludeFromCodeCoverage]
    [Serializable]
    public class InvalidEndpointRequestedException : Exception
    {
        protected InvalidEndpointRequestedException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public InvalidEndpointRequestedException(string message) : base(message)
        {
        }

        public InvalidEndpointRequestedException(string message, Exception exception) : base(message, exception)
        {
        }

        public InvalidEndpointRequestedException()
        {
        }

        /// <summary>
        /// The log names the given endpoint by its short runtime type name. For example, expecting
        /// "OrderEndpoint" but receiving a CartEndpoint logs "Expected endpoint 'OrderEndpoint' but
        /// was given 'CartEndpoint'". A null endpoint throws NullReferenceException while the text
        /// is built.
        /// </summary>
        public InvalidEndpointRequestedException(RouteContext routeContext, string expectedEndpoint, CommerceEndpoint endpoint)
        {
            routeContext.Tracking.LogException("Expected endpoint '" + expectedEndpoint + "' but was given '" + endpoint.GetType().Name + "'");
        }
    }
}
