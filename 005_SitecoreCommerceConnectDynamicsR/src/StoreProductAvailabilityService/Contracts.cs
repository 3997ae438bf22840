namespace Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IStoreProductAvailabilityServiceChannel : IStoreProductAvailabilityService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ListingAvailableQuantityResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StoreLocationResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StoreProductAvailabilityResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListingAvailableQuantityResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ListingAvailableQuantityResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ListingAvailableQuantity[] ListingAvailableQuantities { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoreLocationResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class StoreLocationResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StoreProductAvailability[] Stores { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoreProductAvailabilityResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class StoreProductAvailabilityResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StoreProductAvailability[] Stores { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ListingAvailableQuantity", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class ListingAvailableQuantity {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AvailableQuantity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ListingId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UnitOfMeasure { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Address", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(StoreProductAvailability))]
    public partial class Address {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Country { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Deactivate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsPrimary { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long RecordId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Street { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ZipCode { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoreProductAvailability", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class StoreProductAvailability : Address {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Distance { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Latitude { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Longitude { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public StoreProductAvailabilityItem[] ProductAvailabilities { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StoreId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StoreName { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StoreProductAvailabilityItem", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class StoreProductAvailabilityItem {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal AvailableQuantity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InventoryLocationId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TransactionItem", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class TransactionItem {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ProductId { get; set; }
    }
}
