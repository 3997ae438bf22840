namespace Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService {
    [System.Runtime.Serialization.DataContractAttribute(Name="CartType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum CartType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shopping = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Checkout = 2,
    }
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LoyaltyService.IExtendedLoyaltyService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedLoyaltyService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GenerateLoyaltyCardIdExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GenerateLoyaltyCardIdExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse GenerateLoyaltyCardIdExtended(string cartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GenerateLoyaltyCardIdExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GenerateLoyaltyCardIdExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse> GenerateLoyaltyCardIdExtendedAsync(string cartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardsExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardsExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1 GetLoyaltyCardsExtended(string customerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardsExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardsExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1> GetLoyaltyCardsExtendedAsync(string customerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardStatusExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardStatusExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1 GetLoyaltyCardStatusExtended(string loyaltyCardNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardStatusExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetLoyaltyCardStatusExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1> GetLoyaltyCardStatusExtendedAsync(string loyaltyCardNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetAllLoyaltyCardsStatusExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetAllLoyaltyCardsStatusExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1 GetAllLoyaltyCardsStatusExtended(string customerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/GetAllLoyaltyCardsStatusExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/GetAllLoyaltyCardsStatusExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse1> GetAllLoyaltyCardsStatusExtendedAsync(string customerId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/UpdateLoyaltyCardIdExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/UpdateLoyaltyCardIdExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse UpdateLoyaltyCardIdExtended(string cartId, string customerId, string loyaltyCardId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedLoyaltyService/UpdateLoyaltyCardIdExtended", ReplyAction="http://tempuri.org/IExtendedLoyaltyService/UpdateLoyaltyCardIdExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse> UpdateLoyaltyCardIdExtendedAsync(string cartId, string customerId, string loyaltyCardId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
    }

    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LoyaltyService.ILoyaltyService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ILoyaltyService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GenerateLoyaltyCardId", ReplyAction="http://tempuri.org/ILoyaltyService/GenerateLoyaltyCardIdResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GenerateLoyaltyCardId", ReplyAction="http://tempuri.org/ILoyaltyService/GenerateLoyaltyCardIdResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse> GenerateLoyaltyCardIdAsync(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCards", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardsResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse GetLoyaltyCards();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCards", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardsResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse> GetLoyaltyCardsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCardStatus", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardStatusResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCardStatus", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardStatusResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardResponse> GetLoyaltyCardStatusAsync(string loyaltyCardNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetAllLoyaltyCardsStatus", ReplyAction="http://tempuri.org/ILoyaltyService/GetAllLoyaltyCardsStatusResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse GetAllLoyaltyCardsStatus();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetAllLoyaltyCardsStatus", ReplyAction="http://tempuri.org/ILoyaltyService/GetAllLoyaltyCardsStatusResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardsResponse> GetAllLoyaltyCardsStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCardTransactions", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardTransactionsResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/GetLoyaltyCardTransactions", ReplyAction="http://tempuri.org/ILoyaltyService/GetLoyaltyCardTransactionsResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.LoyaltyCardTransactionsResponse> GetLoyaltyCardTransactionsAsync(string loyaltyCardNumber, string rewardPointId, int topRows);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/UpdateLoyaltyCardId", ReplyAction="http://tempuri.org/ILoyaltyService/UpdateLoyaltyCardIdResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILoyaltyService/UpdateLoyaltyCardId", ReplyAction="http://tempuri.org/ILoyaltyService/UpdateLoyaltyCardIdResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartResponse> UpdateLoyaltyCardIdAsync(bool isCheckoutSession, string loyaltyCardId, Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ShoppingCartDataLevel dataLevel);
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyCardTenderType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LoyaltyCardTenderType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AsCardTender = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AsContactTender = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoTender = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Blocked = 3,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="LoyaltyRewardPointEntryType", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum LoyaltyRewardPointEntryType : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Earn = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Redeem = 2,
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ShoppingCartDataLevel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sd" +
        "k.Core.Models")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ShoppingCartDataLevel : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minimal = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Extended = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        All = 2,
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
