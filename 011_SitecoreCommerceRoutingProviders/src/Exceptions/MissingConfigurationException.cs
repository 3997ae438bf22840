/*
 * Defines the exception for missing configuration; one constructor also writes its text to the
 * route's tracking log.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using Sitecore.Commerce.Routing.Contexts;

  [Serializable]
  [ExcludeFromCodeCoverage]
  public class MissingConfigurationException : Exception
  {
    // A constructor is needed for serialization when an 
    // exception propagates from a remoting server to the client.
    protected MissingConfigurationException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
    {
    }

    public MissingConfigurationException(string message) : base(message)
    {
    }

    public MissingConfigurationException(string message, Exception exception)
      : base(message, exception)
    {
    }

    public MissingConfigurationException()
    {
    }

    /// <summary>
    /// The message goes only to routeContext.Tracking, prefixed with
    /// "MissingConfigurationExceptionFailure:". It is not passed to the base constructor, so the
    /// exception's own Message is the default.
    /// </summary>
    public MissingConfigurationException(RouteContext routeContext, string message)
    {
      routeContext.Tracking.LogException("MissingConfigurationExceptionFailure:" + message);
    }
  }
}
