namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="ShoppingCartService.IExtendedShoppingCartService")]
    public interface IExtendedShoppingCartService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/GetShoppingCartExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/GetShoppingCartExtendedResponse")]
        ShoppingCartResponse GetShoppingCartExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/GetShoppingCartExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/GetShoppingCartExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> GetShoppingCartExtendedAsync(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/AddItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/AddItemsExtendedResponse")]
        ShoppingCartResponse AddItemsExtended(string shoppingCartId, string customerId, Listing[] listings, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/AddItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/AddItemsExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> AddItemsExtendedAsync(string shoppingCartId, string customerId, Listing[] listings, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/RemoveItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/RemoveItemsExtendedResponse")]
        ShoppingCartResponse RemoveItemsExtended(string shoppingCartId, string customerId, string[] lineIds, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/RemoveItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/RemoveItemsExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> RemoveItemsExtendedAsync(string shoppingCartId, string customerId, string[] lineIds, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/UpdateItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/UpdateItemsExtendedResponse")]
        ShoppingCartResponse UpdateItemsExtended(string shoppingCartId, string customerId, TransactionItem[] items, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/UpdateItemsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/UpdateItemsExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> UpdateItemsExtendedAsync(string shoppingCartId, string customerId, TransactionItem[] items, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/MergeCarts", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/MergeCartsResponse")]
        ShoppingCartResponse MergeCarts(string anonymousShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/MergeCarts", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/MergeCartsResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> MergeCartsAsync(string anonymousShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/GetPromotionsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/GetPromotionsExtendedResponse")]
        ShoppingCartResponse GetPromotionsExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/GetPromotionsExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/GetPromotionsExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> GetPromotionsExtendedAsync(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedShoppingCartService/AddOrRemovePromotionCodeExtended", ReplyAction="http://tempuri.org/IExtendedShoppingCartService/AddOrRemovePromotionCodeExtendedResponse")]
        ShoppingCartResponse AddOrRemovePromotionCodeExtended(string shoppingCartId, string customerId, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);

        [ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IExtendedShoppingCartService/AddOrRemovePromotionCodeExtended", ReplyAction = "http://tempuri.org/IExtendedShoppingCartService/AddOrRemovePromotionCodeExtendedResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> AddOrRemovePromotionCodeExtendedAsync(string shoppingCartId, string customerId, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [Runtime.Serialization.DataContractAttribute(Name="ShoppingCartDataLevel", Namespace="http://schemas.datacontract.org/2004/07/Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models")]
    public enum ShoppingCartDataLevel {
        
        [Runtime.Serialization.EnumMemberAttribute()]
        Minimal = 0,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        Extended = 1,
        
        [Runtime.Serialization.EnumMemberAttribute()]
        All = 2,
    }
}
