/*
 * Exception for CRT configuration errors. Only the single-message constructor fills
 * ConfigurationMessage. GetObjectData adds that property to the serialization data under the key
 * "ConfigurationMessage".
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace DataExchange.DynamicsRetail.Common.Exceptions
{
    [Serializable]
    public class IncorrectCrtConfigurationException : Exception
    {
        public IncorrectCrtConfigurationException(string message, Exception exception)
            : base(message, exception)
        {
        }

        public IncorrectCrtConfigurationException()
            : base() { }

        /// <summary>
        /// This constructor passes the message to the base Exception, and the prefixed text is
        /// also kept in ConfigurationMessage.
        /// </summary>
        public IncorrectCrtConfigurationException(string message)
            : base(message)
        {
            this.ConfigurationMessage = "Dynamics CRT Configuration Error: " + message;
        }

        protected IncorrectCrtConfigurationException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context) { }

        public string ConfigurationMessage { get; set; }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // With the parameterless, inner-exception or deserialization constructors,
            // ConfigurationMessage is null here.
            info.AddValue("ConfigurationMessage", ConfigurationMessage);
        }
    }
}
