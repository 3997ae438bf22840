/*
 * The exception for a failed dynamic binding while a step runs. ProcessStep raises it from a
 * RuntimeBinderException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public class RazorRuntimeException : Exception
    {
        protected RazorRuntimeException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public RazorRuntimeException(string message) : base(message)
        {
        }

        public RazorRuntimeException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public RazorRuntimeException()
        {
        }

        /// <summary>
        /// Logs the inner message with a compilation-failure prefix; the inner exception is not
        /// passed to the base, so it exists only in the log text.
        /// </summary>
        public RazorRuntimeException(RouteContext routeContext, Exception innerException)
        {
            routeContext.Tracking.LogException("Razor template compilation Failure: " + innerException.Message);
        }
    }
}
