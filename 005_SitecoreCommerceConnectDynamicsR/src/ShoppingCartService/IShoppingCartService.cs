namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="ShoppingCartService.IShoppingCartService")]
    public interface IShoppingCartService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetShoppingCart", ReplyAction="http://tempuri.org/IShoppingCartService/GetShoppingCartResponse")]
        ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetShoppingCart", ReplyAction="http://tempuri.org/IShoppingCartService/GetShoppingCartResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> GetShoppingCartAsync(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/AddItems", ReplyAction="http://tempuri.org/IShoppingCartService/AddItemsResponse")]
        ShoppingCartResponse AddItems(bool isCheckoutSession, Listing[] listings, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/AddItems", ReplyAction="http://tempuri.org/IShoppingCartService/AddItemsResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> AddItemsAsync(bool isCheckoutSession, Listing[] listings, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/RemoveItems", ReplyAction="http://tempuri.org/IShoppingCartService/RemoveItemsResponse")]
        ShoppingCartResponse RemoveItems(bool isCheckoutSession, string[] lineIds, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/RemoveItems", ReplyAction="http://tempuri.org/IShoppingCartService/RemoveItemsResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> RemoveItemsAsync(bool isCheckoutSession, string[] lineIds, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/UpdateItems", ReplyAction="http://tempuri.org/IShoppingCartService/UpdateItemsResponse")]
        ShoppingCartResponse UpdateItems(bool isCheckoutSession, TransactionItem[] items, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/UpdateItems", ReplyAction="http://tempuri.org/IShoppingCartService/UpdateItemsResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> UpdateItemsAsync(bool isCheckoutSession, TransactionItem[] items, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetPromotions", ReplyAction="http://tempuri.org/IShoppingCartService/GetPromotionsResponse")]
        ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetPromotions", ReplyAction="http://tempuri.org/IShoppingCartService/GetPromotionsResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> GetPromotionsAsync(bool isCheckoutSession, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/AddOrRemovePromotionCode", ReplyAction="http://tempuri.org/IShoppingCartService/AddOrRemovePromotionCodeResponse")]
        ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);

        [ServiceModel.OperationContractAttribute(Action = "http://tempuri.org/IShoppingCartService/AddOrRemovePromotionCode", ReplyAction = "http://tempuri.org/IShoppingCartService/AddOrRemovePromotionCodeResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> AddOrRemovePromotionCodeAsync(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetKitConfigurationInformation", ReplyAction="http://tempuri.org/IShoppingCartService/GetKitConfigurationInformationResponse")]
        KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, KitLine[] kitLines);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetKitConfigurationInformation", ReplyAction="http://tempuri.org/IShoppingCartService/GetKitConfigurationInformationResponse")]
        System.Threading.Tasks.Task<KitConfigurationResponse> GetKitConfigurationInformationAsync(long kitProductMasterIdentifier, long catalogId, KitLine[] kitLines);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetKitComponentVariants", ReplyAction="http://tempuri.org/IShoppingCartService/GetKitComponentVariantsResponse")]
        KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetKitComponentVariants", ReplyAction="http://tempuri.org/IShoppingCartService/GetKitComponentVariantsResponse")]
        System.Threading.Tasks.Task<KitComponentVariantResponse> GetKitComponentVariantsAsync(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/CommenceCheckout", ReplyAction="http://tempuri.org/IShoppingCartService/CommenceCheckoutResponse")]
        ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/CommenceCheckout", ReplyAction="http://tempuri.org/IShoppingCartService/CommenceCheckoutResponse")]
        System.Threading.Tasks.Task<ShoppingCartResponse> CommenceCheckoutAsync(ShoppingCartDataLevel dataLevel);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/SetCartAffiliationLoyaltyTiers", ReplyAction="http://tempuri.org/IShoppingCartService/SetCartAffiliationLoyaltyTiersResponse")]
        NullResponse SetCartAffiliationLoyaltyTiers(long[] tiers);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/SetCartAffiliationLoyaltyTiers", ReplyAction="http://tempuri.org/IShoppingCartService/SetCartAffiliationLoyaltyTiersResponse")]
        System.Threading.Tasks.Task<NullResponse> SetCartAffiliationLoyaltyTiersAsync(long[] tiers);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetCartAffiliationLoyaltyTiers", ReplyAction="http://tempuri.org/IShoppingCartService/GetCartAffiliationLoyaltyTiersResponse")]
        AffiliationLoyaltyTiersResponse GetCartAffiliationLoyaltyTiers();
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IShoppingCartService/GetCartAffiliationLoyaltyTiers", ReplyAction="http://tempuri.org/IShoppingCartService/GetCartAffiliationLoyaltyTiersResponse")]
        System.Threading.Tasks.Task<AffiliationLoyaltyTiersResponse> GetCartAffiliationLoyaltyTiersAsync();
    }
}
