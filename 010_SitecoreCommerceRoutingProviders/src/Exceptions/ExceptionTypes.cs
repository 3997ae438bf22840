/*
 * Three serializable exception types that the catalog-agent processors throw when an endpoint has
 * the wrong type or when Razor rendering or compilation fails. Each type offers the standard
 * exception constructors. Each also has one constructor that takes the RouteContext and writes the
 * details to routeContext.Tracking as the exception is built, so the route's tracking gets the
 * entry even if nothing later logs the exception.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Exceptions
{
    using System;
    using System.Runtime.Serialization;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Models;

    [Serializable]
    public class InvalidEndpointTypeException : Exception
    {
        /// <summary>
        /// This is the deserialization constructor that the ISerializable pattern requires for a
        /// [Serializable] exception.
        /// </summary>
        protected InvalidEndpointTypeException(
           SerializationInfo serializationInfo,
           StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public InvalidEndpointTypeException(string message)
            : base(message)
        {
        }

        public InvalidEndpointTypeException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public InvalidEndpointTypeException()
        {
        }

        /// <summary>
        /// The text is written only to routeContext.Tracking and is not passed to the base
        /// constructor, so Message keeps the default exception text.
        /// </summary>
        public InvalidEndpointTypeException(RouteContext routeContext, string expectedEndpoint, CommerceEndpoint endpoint)
        {
            routeContext.Tracking.LogException("Expected a '" + expectedEndpoint + "' but got an unexpected type of endpoint:" + endpoint.GetType().Name);
        }
    }

    [Serializable]
    public class RazorProcessException : Exception
    {
        protected RazorProcessException(
           SerializationInfo serializationInfo,
           StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public RazorProcessException(string message)
            : base(message)
        {
        }

        public RazorProcessException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public RazorProcessException()
        {
        }

        /// <summary>
        /// This logs the inner exception under the route's correlation id, then adds an activity
        /// line naming the step. For example, step Render with message x gives "Razor Process
        /// Failure on Step Render: x". The inner exception is not passed to base, so InnerException
        /// stays null.
        /// </summary>
        public RazorProcessException(CommerceRouteStep step, RouteContext routeContext, Exception innerException)
        {
            routeContext.Tracking.LogException(routeContext.CorrelationId, innerException);
            routeContext.Tracking.LogActivity("Razor Process Failure on Step " + step.Name + ": " + innerException.Message);
        }
    }

    [Serializable]
    public class RazorCompileException : Exception
    {
        protected RazorCompileException(
           SerializationInfo serializationInfo,
           StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public RazorCompileException(string message)
            : base(message)
        {
        }

        public RazorCompileException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public RazorCompileException()
        {
        }

        /// <summary>
        /// The logging is the same as in RazorProcessException, with the template name added to the
        /// activity line. RenderExtract wraps every failure of its render step in this type.
        /// </summary>
        public RazorCompileException(string templateName, CommerceRouteStep step, RouteContext routeContext, Exception innerException)
        {
            routeContext.Tracking.LogException(routeContext.CorrelationId, innerException);
            routeContext.Tracking.LogActivity("Razor template '" + templateName + "' Compiler Failure on Step " + step.Name + ": " + innerException.Message);
        }
    }
}
