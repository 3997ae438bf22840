namespace Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService {
    
    
    /// <summary>
    /// This is a proprietary WCF interface to extend IShoppingCartService to support scenarios of session-less
    /// usage of shopping cart and other related operations.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExtendedShoppingCartServiceClient : System.ServiceModel.ClientBase<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.IExtendedShoppingCartService>, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.IExtendedShoppingCartService {
        
        public ExtendedShoppingCartServiceClient() {
        }
        
        public ExtendedShoppingCartServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ExtendedShoppingCartServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExtendedShoppingCartServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExtendedShoppingCartServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// GetShoppingCartExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse GetShoppingCartExtended(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetShoppingCartExtended(shoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// GetShoppingCartExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> GetShoppingCartExtendedAsync(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetShoppingCartExtendedAsync(shoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// AddItemsExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse AddItemsExtended(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.Listing[] listings, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddItemsExtended(shoppingCartId, customerId, listings, dataLevel);
        }
        
        /// <summary>
        /// AddItemsExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> AddItemsExtendedAsync(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.Listing[] listings, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddItemsExtendedAsync(shoppingCartId, customerId, listings, dataLevel);
        }
        
        /// <summary>
        /// RemoveItemsExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse RemoveItemsExtended(string shoppingCartId, string customerId, string[] lineIds, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.RemoveItemsExtended(shoppingCartId, customerId, lineIds, dataLevel);
        }
        
        /// <summary>
        /// RemoveItemsExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> RemoveItemsExtendedAsync(string shoppingCartId, string customerId, string[] lineIds, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.RemoveItemsExtendedAsync(shoppingCartId, customerId, lineIds, dataLevel);
        }
        
        /// <summary>
        /// UpdateItemsExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse UpdateItemsExtended(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.TransactionItem[] items, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.UpdateItemsExtended(shoppingCartId, customerId, items, dataLevel);
        }
        
        /// <summary>
        /// UpdateItemsExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> UpdateItemsExtendedAsync(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.TransactionItem[] items, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.UpdateItemsExtendedAsync(shoppingCartId, customerId, items, dataLevel);
        }
        
        /// <summary>
        /// MergeCart method.
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse MergeCarts(string anonymousShoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.MergeCarts(anonymousShoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// MergeCart method.
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> MergeCartsAsync(string anonymousShoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.MergeCartsAsync(anonymousShoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// GetPromotionsExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse GetPromotionsExtended(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetPromotionsExtended(shoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// GetPromotionsExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> GetPromotionsExtendedAsync(string shoppingCartId, string customerId, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.GetPromotionsExtendedAsync(shoppingCartId, customerId, dataLevel);
        }
        
        /// <summary>
        /// AddOrRemovePromotionCodeExtended method
        /// </summary>
        public Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse AddOrRemovePromotionCodeExtended(string shoppingCartId, string customerId, string promotionCode, bool isAdd, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddOrRemovePromotionCodeExtended(shoppingCartId, customerId, promotionCode, isAdd, dataLevel);
        }
        
        /// <summary>
        /// AddOrRemovePromotionCodeExtended method
        /// </summary>
        public System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartResponse> AddOrRemovePromotionCodeExtendedAsync(string shoppingCartId, string customerId, string promotionCode, bool isAdd, Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService.ShoppingCartDataLevel dataLevel) {
            return base.Channel.AddOrRemovePromotionCodeExtendedAsync(shoppingCartId, customerId, promotionCode, isAdd, dataLevel);
        }
    }
}
