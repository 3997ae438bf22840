namespace Sitecore.Commerce.Connect.DynamicsRetail.OrderService {
    [System.Runtime.Serialization.DataContractAttribute(Name="AddressType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum AddressType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Delivery = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Payment = 5,
    }
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="OrderService.IExtendedOrderService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedOrderService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetSalesOrdersByCustomerExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetSalesOrdersByCustomerExtendedRespons" +
            "e")]
        Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderCollectionResponse GetSalesOrdersByCustomerExtended(string accountNumber, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetSalesOrdersByCustomerExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetSalesOrdersByCustomerExtendedRespons" +
            "e")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderCollectionResponse> GetSalesOrdersByCustomerExtendedAsync(string accountNumber, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderExtendedRespon" +
            "se")]
        Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse GetCommittedSalesOrderExtended(string salesId, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderExtendedRespon" +
            "se")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse> GetCommittedSalesOrderExtendedAsync(string salesId, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderByConfirmationIdExtende" +
            "d", ReplyAction="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderByConfirmationIdExtend" +
            "edResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse GetCommittedSalesOrderByConfirmationIdExtended(string confirmationId, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderByConfirmationIdExtende" +
            "d", ReplyAction="http://tempuri.org/IExtendedOrderService/GetCommittedSalesOrderByConfirmationIdExtend" +
            "edResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse> GetCommittedSalesOrderByConfirmationIdExtendedAsync(string confirmationId, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetPendingSalesOrderExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetPendingSalesOrderExtendedRespo" +
            "nse")]
        Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse GetPendingSalesOrderExtended(string transactionId, bool includeSalesLines);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedOrderService/GetPendingSalesOrderExtended", ReplyAction="http://tempuri.org/IExtendedOrderService/GetPendingSalesOrderExtendedRespo" +
            "nse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.OrderService.SalesOrderResponse> GetPendingSalesOrderExtendedAsync(string transactionId, bool includeSalesLines);
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="TransactionItemType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum TransactionItemType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kit = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        KitComponent = 2,
    }
}
