namespace Sitecore.Commerce.Connect.DynamicsRetail.PricingService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedPricingServiceChannel : IExtendedPricingService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseError", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ResponseError {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ServiceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ListingPriceResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListingPriceResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ListingPriceResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ListingPrice[] ListingPrices { get; set; }
    }
}
