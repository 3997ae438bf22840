/*
 * Exception for a blank provider string. The RouteContext constructor writes a fixed message to
 * the context's tracking log. It passes nothing to the base class, so Message stays the default
 * text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Exceptions
{
    [ExcludeFromCodeCoverage]
    [Serializable]
    public class EmptyProviderRequestedException : Exception
    {
        /// <summary>
        /// Needed so the [Serializable] exception can be rebuilt from serialized data.
        /// </summary>
        protected EmptyProviderRequestedException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public EmptyProviderRequestedException(string message) : base(message)
        {
        }

        public EmptyProviderRequestedException(string message, Exception exception) : base(message, exception)
        {
        }

        public EmptyProviderRequestedException()
        {
        }

        public EmptyProviderRequestedException(RouteContext routeContext)
        {
            // Logging happens as the exception is built, before any throw, so creating it without
            // throwing still logs.
            routeContext.Tracking.LogException("Expected a Provider string but it was blank");
        }
    }
}
