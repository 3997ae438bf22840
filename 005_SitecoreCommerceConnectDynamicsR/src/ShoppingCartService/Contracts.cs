namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedShoppingCartServiceChannel : IExtendedShoppingCartService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ShoppingCartResponse))]
    public partial class ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanRetry { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResponseError[] Errors { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RedirectUrl { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCartResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class ShoppingCartResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ShoppingCart ShoppingCart { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCart", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class ShoppingCart {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CartId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public CartType CartType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ChargeAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal DiscountAmount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] DiscountCodes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public TransactionItem[] Items { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoyaltyCardId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address ShippingAddress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubtotalWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal TotalAmount { get; set; }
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
        public decimal DiscountAmount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NetAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OfferNames { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PriceWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductDetails { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ProductId { get; set; }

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
