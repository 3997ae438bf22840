/*
 * Exception for a step failure treated as transient. The RouteContext constructor logs the step
 * name with the inner exception's message and stack trace. The base class gets no arguments.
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
    public class RouteStepTransientFailureException : Exception
    {
        protected RouteStepTransientFailureException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
        }

        public RouteStepTransientFailureException(string message) : base(message)
        {
        }

        public RouteStepTransientFailureException(string message, Exception exception) : base(message, exception)
        {
        }

        public RouteStepTransientFailureException()
        {
        }

        /// <summary>
        /// innerException is only used to build the log text. It is not attached as InnerException,
        /// so a catcher sees none, and a null innerException throws NullReferenceException.
        /// </summary>
        public RouteStepTransientFailureException(RouteContext routeContext, CommerceRouteStep routeStep,  Exception innerException)
        {
            routeContext.Tracking.LogException("Transient failure processing Step:" + routeStep.Name + " Exception:" + innerException.Message + " Trace:" + innerException.StackTrace);
        }
    }
}
