/*
 * Defines a serializable provider exception whose own Message property is written into the
 * serialized data.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Runtime.Serialization;
  using System.Security.Permissions;

  [Serializable]
  [ExcludeFromCodeCoverage]
  public class LanvaRaException : Exception
  {
    // A constructor is needed for serialization when an 
    // exception propagates from a remoting server to the client.
    protected LanvaRaException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
    {
    }

    public LanvaRaException(string message) : base(message)
    {
    }

    public LanvaRaException(string message, Exception exception)
      : base(message, exception)
    {
    }

    public LanvaRaException()
    {
    }

    /// <summary>
    /// Hides Exception.Message: text given to the constructors goes to the base class, while this
    /// property stays null until it is assigned.
    /// </summary>
    public string Message { get; set; }

    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      // Adds this class's Message property under the key "LanvaRaException", after the base fields
      // are written.
      info.AddValue("LanvaRaException", this.Message);
    }
  }
}
