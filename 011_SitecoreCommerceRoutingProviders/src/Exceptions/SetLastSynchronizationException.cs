/*
 * Defines the exception for a failure to record the last synchronization; one constructor also
 * writes its text to the route's tracking log.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using Sitecore.Commerce.Routing.Contexts;

  [Serializable]
  [ExcludeFromCodeCoverage]
  public class SetLastSynchronizationException : Exception
  {
    // A constructor is needed for serialization when an 
    // exception propagates from a remoting server to the client.
    protected SetLastSynchronizationException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
    {
    }

    public SetLastSynchronizationException(string message) : base(message)
    {
    }

    public SetLastSynchronizationException(string message, Exception exception)
      : base(message, exception)
    {
    }

    public SetLastSynchronizationException()
    {
    }

    /// <summary>
    /// Logs "SetLastSynchronizationFailure:" plus the message through routeContext.Tracking. The
    /// base constructor receives no message, so the text appears only in that log.
    /// </summary>
    public SetLastSynchronizationException(RouteContext routeContext, string message)
    {
      routeContext.Tracking.LogException("SetLastSynchronizationFailure:" + message);
    }
  }
}
