namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the extended response for a channel tender type request.
    /// This class inherits the <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.TenderTypesResponse"/> class.
    /// </summary>
    [DataContract]
    public class ExtendedTenderTypesResponse : TenderTypesResponse
    {
        /// <summary>
        /// Gets or sets the Gift Card Item ID.
        /// </summary>
        [DataMember]
        public string GiftCardItemId { get; set; }
    }
}
