namespace Sitecore.Commerce.Connect.DynamicsRetail.OrderService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedOrderServiceChannel : IExtendedOrderService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SalesOrderResponse))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SalesOrderCollectionResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SalesOrderResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class SalesOrderResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SalesOrder SalesOrder { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SalesOrderCollectionResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class SalesOrderCollectionResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SalesOrder[] SalesOrders { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SalesOrder", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class SalesOrder {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChargeAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ConfirmationId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeDescription { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Discount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiscountAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] DiscountCodes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public TransactionItem[] Items { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoyaltyCardId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime OrderPlacedDate { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SalesId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address ShippingAddress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Status { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubtotalWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TotalAmountWithCurrency { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TransactionItem", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class TransactionItem {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Color { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeDescription { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiscountAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ElectronicDeliveryEmail { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NetAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OfferNames { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PriceWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ProductId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Quantity { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address ShippingAddress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxAmountWithCurrency { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Address", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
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
}
