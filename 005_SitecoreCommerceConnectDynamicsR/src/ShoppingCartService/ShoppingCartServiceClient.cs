namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    
    
    /// <summary>
    /// This is a proprietary interface with additional methods to address specific needs.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ShoppingCartServiceClient : System.ServiceModel.ClientBase<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.IShoppingCartService>, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.IShoppingCartService {
        
        public ShoppingCartServiceClient() {
        }
        
        public ShoppingCartServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ShoppingCartServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ShoppingCartServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ShoppingCartServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// GetShoppingCart method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetShoppingCart(isCheckoutSession, dataLevel);
        }
        
        /// <summary>
        /// GetShoppingCart method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> GetShoppingCartAsync(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetShoppingCartAsync(isCheckoutSession, dataLevel);
        }
        
        /// <summary>
        /// AddItems method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse AddItems(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.Listing[] listings, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddItems(isCheckoutSession, listings, dataLevel);
        }
        
        /// <summary>
        /// AddItems method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> AddItemsAsync(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.Listing[] listings, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddItemsAsync(isCheckoutSession, listings, dataLevel);
        }
        
        /// <summary>
        /// RemoveItems method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse RemoveItems(bool isCheckoutSession, string[] lineIds, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.RemoveItems(isCheckoutSession, lineIds, dataLevel);
        }
        
        /// <summary>
        /// RemoveItems method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> RemoveItemsAsync(bool isCheckoutSession, string[] lineIds, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.RemoveItemsAsync(isCheckoutSession, lineIds, dataLevel);
        }
        
        /// <summary>
        /// UpdateItems method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse UpdateItems(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.TransactionItem[] items, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.UpdateItems(isCheckoutSession, items, dataLevel);
        }
        
        /// <summary>
        /// UpdateItems method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> UpdateItemsAsync(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.TransactionItem[] items, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.UpdateItemsAsync(isCheckoutSession, items, dataLevel);
        }
        
        /// <summary>
        /// GetPromotions method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse GetPromotions(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetPromotions(isCheckoutSession, dataLevel);
        }
        
        /// <summary>
        /// GetPromotions method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> GetPromotionsAsync(bool isCheckoutSession, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetPromotionsAsync(isCheckoutSession, dataLevel);
        }
        
        /// <summary>
        /// AddOrRemovePromotionCode method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddOrRemovePromotionCode(isCheckoutSession, promotionCode, isAdd, dataLevel);
        }
        
        /// <summary>
        /// AddOrRemovePromotionCode method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> AddOrRemovePromotionCodeAsync(bool isCheckoutSession, string promotionCode, bool isAdd, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddOrRemovePromotionCodeAsync(isCheckoutSession, promotionCode, isAdd, dataLevel);
        }
        
        /// <summary>
        /// GetKitConfigurationInformation method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitLine[] kitLines) {
            return base.Channel.GetKitConfigurationInformation(kitProductMasterIdentifier, catalogId, kitLines);
        }
        
        /// <summary>
        /// GetKitConfigurationInformation method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitConfigurationResponse> GetKitConfigurationInformationAsync(long kitProductMasterIdentifier, long catalogId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitLine[] kitLines) {
            return base.Channel.GetKitConfigurationInformationAsync(kitProductMasterIdentifier, catalogId, kitLines);
        }
        
        /// <summary>
        /// GetKitComponentVariants method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId) {
            return base.Channel.GetKitComponentVariants(kitComponentProductId, kitComponentParentId, parentKitId, kitComponentLineId, catalogId);
        }
        
        /// <summary>
        /// GetKitComponentVariants method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.KitComponentVariantResponse> GetKitComponentVariantsAsync(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId) {
            return base.Channel.GetKitComponentVariantsAsync(kitComponentProductId, kitComponentParentId, parentKitId, kitComponentLineId, catalogId);
        }
        
        /// <summary>
        /// CommenceCheckout method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse CommenceCheckout(Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.CommenceCheckout(dataLevel);
        }
        
        /// <summary>
        /// CommenceCheckout method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> CommenceCheckoutAsync(Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.CommenceCheckoutAsync(dataLevel);
        }
        
        /// <summary>
        /// SetCartAffiliationLoyaltyTiers method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.NullResponse SetCartAffiliationLoyaltyTiers(long[] tiers) {
            return base.Channel.SetCartAffiliationLoyaltyTiers(tiers);
        }
        
        /// <summary>
        /// SetCartAffiliationLoyaltyTiers method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.NullResponse> SetCartAffiliationLoyaltyTiersAsync(long[] tiers) {
            return base.Channel.SetCartAffiliationLoyaltyTiersAsync(tiers);
        }
        
        /// <summary>
        /// GetCartAffiliationLoyaltyTiers method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.AffiliationLoyaltyTiersResponse GetCartAffiliationLoyaltyTiers() {
            return base.Channel.GetCartAffiliationLoyaltyTiers();
        }
        
        /// <summary>
        /// GetCartAffiliationLoyaltyTiers method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.AffiliationLoyaltyTiersResponse> GetCartAffiliationLoyaltyTiersAsync() {
            return base.Channel.GetCartAffiliationLoyaltyTiersAsync();
        }
    }
}
