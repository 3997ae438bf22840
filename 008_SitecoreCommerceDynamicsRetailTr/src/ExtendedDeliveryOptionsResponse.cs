namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the extended response for a channel delivery options request.
    /// This class inherits the <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.DeliveryOptionsResponse"/> class.
    /// </summary>
    [DataContract]
    public class ExtendedDeliveryOptionsResponse : DeliveryOptionsResponse
    {
        /// <summary>
        /// Gets or sets the Pickup channel code.
        /// </summary>
        [DataMember]
        public string PickupDeliveryModeCode { get; set; }

        /// <summary>
        /// Gets or sets the Email channel code.
        /// </summary>
        [DataMember]
        public string EmailDeliveryModeCode { get; set; }
    }
}
