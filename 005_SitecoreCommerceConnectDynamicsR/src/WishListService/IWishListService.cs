namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="WishListService.IWishListService")]
    public interface IWishListService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/GetWishList", ReplyAction="http://tempuri.org/IWishListService/GetWishListResponse")]
        WishListResponse GetWishList(string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/GetWishList", ReplyAction="http://tempuri.org/IWishListService/GetWishListResponse")]
        System.Threading.Tasks.Task<WishListResponse> GetWishListAsync(string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/GetWishListsForCurrentCustomer", ReplyAction="http://tempuri.org/IWishListService/GetWishListsForCurrentCustomerResponse")]
        WishListCollectionResponse1 GetWishListsForCurrentCustomer();
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/GetWishListsForCurrentCustomer", ReplyAction="http://tempuri.org/IWishListService/GetWishListsForCurrentCustomerResponse")]
        System.Threading.Tasks.Task<WishListCollectionResponse1> GetWishListsForCurrentCustomerAsync();
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/DeleteWishList", ReplyAction="http://tempuri.org/IWishListService/DeleteWishListResponse")]
        NullResponse DeleteWishList(string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/DeleteWishList", ReplyAction="http://tempuri.org/IWishListService/DeleteWishListResponse")]
        System.Threading.Tasks.Task<NullResponse> DeleteWishListAsync(string wishListId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/CreateWishList", ReplyAction="http://tempuri.org/IWishListService/CreateWishListResponse")]
        WishListResponse CreateWishList(string wishListName);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/CreateWishList", ReplyAction="http://tempuri.org/IWishListService/CreateWishListResponse")]
        System.Threading.Tasks.Task<WishListResponse> CreateWishListAsync(string wishListName);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/AddItemsToWishList", ReplyAction="http://tempuri.org/IWishListService/AddItemsToWishListResponse")]
        WishListResponse AddItemsToWishList(string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/AddItemsToWishList", ReplyAction="http://tempuri.org/IWishListService/AddItemsToWishListResponse")]
        System.Threading.Tasks.Task<WishListResponse> AddItemsToWishListAsync(string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/UpdateItemsOnWishList", ReplyAction="http://tempuri.org/IWishListService/UpdateItemsOnWishListResponse")]
        WishListResponse UpdateItemsOnWishList(string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/UpdateItemsOnWishList", ReplyAction="http://tempuri.org/IWishListService/UpdateItemsOnWishListResponse")]
        System.Threading.Tasks.Task<WishListResponse> UpdateItemsOnWishListAsync(string wishListId, Listing[] listings);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/UpdateWishListProperties", ReplyAction="http://tempuri.org/IWishListService/UpdateWishListPropertiesResponse")]
        WishListResponse UpdateWishListProperties(string wishListId, string wishListName, System.Nullable<bool> isFavorite);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/UpdateWishListProperties", ReplyAction="http://tempuri.org/IWishListService/UpdateWishListPropertiesResponse")]
        System.Threading.Tasks.Task<WishListResponse> UpdateWishListPropertiesAsync(string wishListId, string wishListName, System.Nullable<bool> isFavorite);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/RemoveItemFromWishList", ReplyAction="http://tempuri.org/IWishListService/RemoveItemFromWishListResponse")]
        NullResponse RemoveItemFromWishList(string wishListId, string listingId);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWishListService/RemoveItemFromWishList", ReplyAction="http://tempuri.org/IWishListService/RemoveItemFromWishListResponse")]
        System.Threading.Tasks.Task<NullResponse> RemoveItemFromWishListAsync(string wishListId, string listingId);
    }
}
