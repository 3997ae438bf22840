namespace Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CheckoutService.IExtendedCheckoutService")]
    public interface IExtendedCheckoutService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingAddress", ReplyAction="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingAddressResponse")]
        ShoppingCartResponse UpdateOrderShippingAddress(string cartId, string customerId, Address shippingAddress, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingAddress", ReplyAction="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingAddressResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> UpdateOrderShippingAddressAsync(string cartId, string customerId, Address shippingAddress, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingMethod", ReplyAction="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingMethodResponse")]
        ShoppingCartResponse UpdateOrderShippingMethod(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingMethod", ReplyAction="http://tempuri.org/IExtendedCheckoutService/UpdateOrderShippingMethodResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> UpdateOrderShippingMethodAsync(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetDeliveryOptionsInfoExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetDeliveryOptionsInfoExtendedResponse")]
        ExtendedDeliveryOptionsResponse GetDeliveryOptionsInfoExtended();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetDeliveryOptionsInfoExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetDeliveryOptionsInfoExtendedResponse")]
        System.Threading.Tasks.Task<ExtendedDeliveryOptionsResponse> GetDeliveryOptionsInfoExtendedAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetDeliveryPreferencesExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetDeliveryPreferencesExtendedResponse")]
        DeliveryPreferenceResponse GetDeliveryPreferencesExtended(string cartId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetDeliveryPreferencesExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetDeliveryPreferencesExtendedResponse")]
        System.Threading.Tasks.Task<DeliveryPreferenceResponse> GetDeliveryPreferencesExtendedAsync(string cartId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetOrderDeliveryOptionsForShippingExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetOrderDeliveryOptionsForShippingExtendedResponse")]
        ExtendedDeliveryOptionsResponse GetOrderDeliveryOptionsForShippingExtended(string cartId, string customerId, Address shipToAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetOrderDeliveryOptionsForShippingExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetOrderDeliveryOptionsForShippingExtendedResponse")]
        System.Threading.Tasks.Task<ExtendedDeliveryOptionsResponse> GetOrderDeliveryOptionsForShippingExtendedAsync(string cartId, string customerId, Address shipToAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetLineDeliveryOptionsForShippingExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetLineDeliveryOptionsForShippingExtendedResponse")]
        ExtendedDeliveryOptionsResponse GetLineDeliveryOptionsForShippingExtended(string cartId, string customerId, SelectedLineShippingInfo[] selectedLineShippingInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/GetLineDeliveryOptionsForShippingExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/GetLineDeliveryOptionsForShippingExtendedResponse")]
        System.Threading.Tasks.Task<ExtendedDeliveryOptionsResponse> GetLineDeliveryOptionsForShippingExtendedAsync(string cartId, string customerId, SelectedLineShippingInfo[] selectedLineShippingInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/SetOrderDeliveryOptionExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/SetOrderDeliveryOptionExtendedResponse")]
        ShoppingCartResponse SetOrderDeliveryOptionExtended(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/SetOrderDeliveryOptionExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/SetOrderDeliveryOptionExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> SetOrderDeliveryOptionExtendedAsync(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/SetLineDeliveryOptionsExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/SetLineDeliveryOptionsExtendedResponse")]
        ShoppingCartResponse SetLineDeliveryOptionsExtended(string cartId, string customerId, SelectedLineDeliveryOption[] selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/SetLineDeliveryOptionsExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/SetLineDeliveryOptionsExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> SetLineDeliveryOptionsExtendedAsync(string cartId, string customerId, SelectedLineDeliveryOption[] selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/CreateOrderExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/CreateOrderExtendedResponse")]
        ExtendedCreateSalesOrderResponse CreateOrderExtended(string cartId, string customerId, TenderDataLine[] tenderDataLine, string emailAddress);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedCheckoutService/CreateOrderExtended", ReplyAction="http://tempuri.org/IExtendedCheckoutService/CreateOrderExtendedResponse")]
        System.Threading.Tasks.Task<ExtendedCreateSalesOrderResponse> CreateOrderExtendedAsync(string cartId, string customerId, TenderDataLine[] tenderDataLine, string emailAddress);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedCheckoutServiceChannel : IExtendedCheckoutService, System.ServiceModel.IClientChannel {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CheckoutService.ICheckoutService")]
    public interface ICheckoutService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICheckoutService/GetPaymentCardTypes", ReplyAction="http://tempuri.org/ICheckoutService/GetPaymentCardTypesResponse")]
        PaymentCardTypesResponse GetPaymentCardTypes();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICheckoutService/GetPaymentCardTypes", ReplyAction="http://tempuri.org/ICheckoutService/GetPaymentCardTypesResponse")]
        System.Threading.Tasks.Task<PaymentCardTypesResponse> GetPaymentCardTypesAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICheckoutService/GetGiftCardInformation", ReplyAction="http://tempuri.org/ICheckoutService/GetGiftCardInformationResponse")]
        GiftCardResponse GetGiftCardInformation(string giftCardId);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICheckoutService/GetGiftCardInformation", ReplyAction="http://tempuri.org/ICheckoutService/GetGiftCardInformationResponse")]
        System.Threading.Tasks.Task<GiftCardResponse> GetGiftCardInformationAsync(string giftCardId);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ICheckoutServiceChannel : ICheckoutService, System.ServiceModel.IClientChannel {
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
    [System.Runtime.Serialization.DataContractAttribute(Name="DeliveryOptionsResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ExtendedDeliveryOptionsResponse))]
    public partial class DeliveryOptionsResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeliveryOption[] DeliveryOptions { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LineDeliveryOption[] LineDeliveryOptions { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtendedDeliveryOptionsResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class ExtendedDeliveryOptionsResponse : DeliveryOptionsResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EmailDeliveryModeCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PickupDeliveryModeCode { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateSalesOrderResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ExtendedCreateSalesOrderResponse))]
    public partial class CreateSalesOrderResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrderNumber { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ExtendedCreateSalesOrderResponse", Namespace="http://schemas.datacontract.org/2004/07/Sitecore.Commerce.DynamicsRetail.TransactionService")]
    public partial class ExtendedCreateSalesOrderResponse : CreateSalesOrderResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SalesOrder SalesOrder { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PaymentCardTypesResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class PaymentCardTypesResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CardTypeInfo[] CardTypes { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GiftCardResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class GiftCardResponse : ServiceResponse {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GiftCardInformation GiftCardInformation { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="BooleanResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class BooleanResponse : ServiceResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StringResponse", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services")]
    public partial class StringResponse : ServiceResponse {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCartDataLevel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public enum ShoppingCartDataLevel : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minimal,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Extended,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        All,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CartType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public enum CartType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shopping,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Checkout,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeliveryPreferenceType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public enum DeliveryPreferenceType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ShipToAddress,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        PickupFromStore,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        ElectronicDelivery,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeliverItemsIndividually,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CartDeliveryPreferences", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class CartDeliveryPreferences {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeliveryPreferenceType[] HeaderDeliveryPreferenceTypes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public LineDeliveryPreference[] LineDeliveryPreferences { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LineDeliveryPreference", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LineDeliveryPreference {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeliveryPreferenceType[] DeliveryPreferenceTypes { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeliveryOption", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class DeliveryOption {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LineDeliveryOption", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class LineDeliveryOption {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeliveryOption[] DeliveryOptions { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SelectedDeliveryOption", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(SelectedLineDeliveryOption))]
    public partial class SelectedDeliveryOption {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address CustomAddress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryModeId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeliveryPreferenceId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ElectronicDeliveryEmail { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ElectronicDeliveryEmailContent { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public StoreProductAvailability StoreAddress { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SelectedLineDeliveryOption", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class SelectedLineDeliveryOption : SelectedDeliveryOption {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SelectedLineShippingInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class SelectedLineShippingInfo {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LineId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address ShipToAddress { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TenderDataLine", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class TenderDataLine {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Amount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GiftCardId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LoyaltyCardId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Payment PaymentCard { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Payment", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class Payment {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CCID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardNumber { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExpirationMonth { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ExpirationYear { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string NameOnCard { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Address PaymentAddress { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CardTypeInfo", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class CardTypeInfo {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CardType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GiftCardInformation", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public partial class GiftCardInformation {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Balance { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrencyCode { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GiftCardId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsInfoAvailable { get; set; }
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
        public decimal DiscountAmount { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiscountAmountWithCurrency { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ElectronicDeliveryEmail { get; set; }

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
        public string StoreId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StoreName { get; set; }
    }
}
