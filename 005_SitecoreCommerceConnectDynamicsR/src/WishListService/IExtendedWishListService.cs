namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="WishListService.IExtendedWishListService")]
    public interface IExtendedWishListService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/AddItemsToWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/AddItemsToWishListExtendedResponse")]
        WishListResponse AddItemsToWishListExtended(string customerId, string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/AddItemsToWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/AddItemsToWishListExtendedResponse")]
        System.Threading.Tasks.Task<WishListResponse> AddItemsToWishListExtendedAsync(string customerId, string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/CreateWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/CreateWishListExtendedResponse")]
        WishListResponse CreateWishListExtended(string customerId, string wishListName);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/CreateWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/CreateWishListExtendedResponse")]
        System.Threading.Tasks.Task<WishListResponse> CreateWishListExtendedAsync(string customerId, string wishListName);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/GetWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/GetWishListExtendedResponse")]
        WishListResponse GetWishListExtended(string customerId, string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/GetWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/GetWishListExtendedResponse")]
        System.Threading.Tasks.Task<WishListResponse> GetWishListExtendedAsync(string customerId, string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/GetWishListsForCurrentCustomerExten" +
            "ded", ReplyAction="http://tempuri.org/IExtendedWishListService/GetWishListsForCurrentCustomerExten" +
            "dedResponse")]
        WishListCollectionResponse GetWishListsForCurrentCustomerExtended(string customerId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/GetWishListsForCurrentCustomerExten" +
            "ded", ReplyAction="http://tempuri.org/IExtendedWishListService/GetWishListsForCurrentCustomerExten" +
            "dedResponse")]
        System.Threading.Tasks.Task<WishListCollectionResponse> GetWishListsForCurrentCustomerExtendedAsync(string customerId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/RemoveItemFromWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/RemoveItemFromWishListExtendedResponse")]
        NullResponse RemoveItemFromWishListExtended(string customerId, string wishListId, string listingId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/RemoveItemFromWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/RemoveItemFromWishListExtendedResponse")]
        System.Threading.Tasks.Task<NullResponse> RemoveItemFromWishListExtendedAsync(string customerId, string wishListId, string listingId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/UpdateItemsOnWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/UpdateItemsOnWishListExtendedResponse")]
        WishListResponse UpdateItemsOnWishListExtended(string customerId, string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/UpdateItemsOnWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/UpdateItemsOnWishListExtendedResponse")]
        System.Threading.Tasks.Task<WishListResponse> UpdateItemsOnWishListExtendedAsync(string customerId, string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/UpdateWishListPropertiesExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/UpdateWishListPropertiesExtendedResponse")]
        WishListResponse UpdateWishListPropertiesExtended(string customerId, string wishListId, string wishListName, System.Nullable<bool> isFavorite);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/UpdateWishListPropertiesExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/UpdateWishListPropertiesExtendedResponse")]
        System.Threading.Tasks.Task<WishListResponse> UpdateWishListPropertiesExtendedAsync(string customerId, string wishListId, string wishListName, System.Nullable<bool> isFavorite);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/DeleteWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/DeleteWishListExtendedResponse")]
        NullResponse DeleteWishListExtended(string customerId, string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedWishListService/DeleteWishListExtended", ReplyAction="http://tempuri.org/IExtendedWishListService/DeleteWishListExtendedResponse")]
        System.Threading.Tasks.Task<NullResponse> DeleteWishListExtendedAsync(string customerId, string wishListId);
    }
}
