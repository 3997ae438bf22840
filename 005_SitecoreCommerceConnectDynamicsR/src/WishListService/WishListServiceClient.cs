namespace Sitecore.Commerce.Connect.DynamicsRetail.WishListService {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading.Tasks;

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class WishListServiceClient : ClientBase<IWishListService>, IWishListService {
        public WishListServiceClient() {
        }

        public WishListServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) {
        }

        public WishListServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public WishListServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public WishListServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
        }

        public WishListResponse GetWishList(string wishListId) {
            return base.Channel.GetWishList(wishListId);
        }

        public Task<WishListResponse> GetWishListAsync(string wishListId) {
            return base.Channel.GetWishListAsync(wishListId);
        }

        public WishListCollectionResponse1 GetWishListsForCurrentCustomer() {
            return base.Channel.GetWishListsForCurrentCustomer();
        }

        public Task<WishListCollectionResponse1> GetWishListsForCurrentCustomerAsync() {
            return base.Channel.GetWishListsForCurrentCustomerAsync();
        }

        public NullResponse DeleteWishList(string wishListId) {
            return base.Channel.DeleteWishList(wishListId);
        }

        public Task<NullResponse> DeleteWishListAsync(string wishListId) {
            return base.Channel.DeleteWishListAsync(wishListId);
        }

        public WishListResponse CreateWishList(string wishListName) {
            return base.Channel.CreateWishList(wishListName);
        }

        public Task<WishListResponse> CreateWishListAsync(string wishListName) {
            return base.Channel.CreateWishListAsync(wishListName);
        }

        public WishListResponse AddItemsToWishList(string wishListId, Listing[] listings) {
            return base.Channel.AddItemsToWishList(wishListId, listings);
        }

        public Task<WishListResponse> AddItemsToWishListAsync(string wishListId, Listing[] listings) {
            return base.Channel.AddItemsToWishListAsync(wishListId, listings);
        }

        public WishListResponse UpdateItemsOnWishList(string wishListId, Listing[] listings) {
            return base.Channel.UpdateItemsOnWishList(wishListId, listings);
        }

        public Task<WishListResponse> UpdateItemsOnWishListAsync(string wishListId, Listing[] listings) {
            return base.Channel.UpdateItemsOnWishListAsync(wishListId, listings);
        }

        public WishListResponse UpdateWishListProperties(string wishListId, string wishListName, Nullable<bool> isFavorite) {
            return base.Channel.UpdateWishListProperties(wishListId, wishListName, isFavorite);
        }

        public Task<WishListResponse> UpdateWishListPropertiesAsync(string wishListId, string wishListName, Nullable<bool> isFavorite) {
            return base.Channel.UpdateWishListPropertiesAsync(wishListId, wishListName, isFavorite);
        }

        public NullResponse RemoveItemFromWishList(string wishListId, string listingId) {
            return base.Channel.RemoveItemFromWishList(wishListId, listingId);
        }

        public Task<NullResponse> RemoveItemFromWishListAsync(string wishListId, string listingId) {
            return base.Channel.RemoveItemFromWishListAsync(wishListId, listingId);
        }
    }

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    public class ExtendedWishListServiceClient : ClientBase<IExtendedWishListService>, IExtendedWishListService {
        public ExtendedWishListServiceClient() {
        }

        public ExtendedWishListServiceClient(string endpointConfigurationName) : base(endpointConfigurationName) {
        }

        public ExtendedWishListServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public ExtendedWishListServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress) {
        }

        public ExtendedWishListServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
        }

        public WishListResponse AddItemsToWishListExtended(string customerId, string wishListId, Listing[] listings) {
            return base.Channel.AddItemsToWishListExtended(customerId, wishListId, listings);
        }

        public Task<WishListResponse> AddItemsToWishListExtendedAsync(string customerId, string wishListId, Listing[] listings) {
            return base.Channel.AddItemsToWishListExtendedAsync(customerId, wishListId, listings);
        }

        public WishListResponse CreateWishListExtended(string customerId, string wishListName) {
            return base.Channel.CreateWishListExtended(customerId, wishListName);
        }

        public Task<WishListResponse> CreateWishListExtendedAsync(string customerId, string wishListName) {
            return base.Channel.CreateWishListExtendedAsync(customerId, wishListName);
        }

        public WishListResponse GetWishListExtended(string customerId, string wishListId) {
            return base.Channel.GetWishListExtended(customerId, wishListId);
        }

        public Task<WishListResponse> GetWishListExtendedAsync(string customerId, string wishListId) {
            return base.Channel.GetWishListExtendedAsync(customerId, wishListId);
        }

        public WishListCollectionResponse GetWishListsForCurrentCustomerExtended(string customerId) {
            return base.Channel.GetWishListsForCurrentCustomerExtended(customerId);
        }

        public Task<WishListCollectionResponse> GetWishListsForCurrentCustomerExtendedAsync(string customerId) {
            return base.Channel.GetWishListsForCurrentCustomerExtendedAsync(customerId);
        }

        public NullResponse RemoveItemFromWishListExtended(string customerId, string wishListId, string listingId) {
            return base.Channel.RemoveItemFromWishListExtended(customerId, wishListId, listingId);
        }

        public Task<NullResponse> RemoveItemFromWishListExtendedAsync(string customerId, string wishListId, string listingId) {
            return base.Channel.RemoveItemFromWishListExtendedAsync(customerId, wishListId, listingId);
        }

        public WishListResponse UpdateItemsOnWishListExtended(string customerId, string wishListId, Listing[] listings) {
            return base.Channel.UpdateItemsOnWishListExtended(customerId, wishListId, listings);
        }

        public Task<WishListResponse> UpdateItemsOnWishListExtendedAsync(string customerId, string wishListId, Listing[] listings) {
            return base.Channel.UpdateItemsOnWishListExtendedAsync(customerId, wishListId, listings);
        }

        public WishListResponse UpdateWishListPropertiesExtended(string customerId, string wishListId, string wishListName, Nullable<bool> isFavorite) {
            return base.Channel.UpdateWishListPropertiesExtended(customerId, wishListId, wishListName, isFavorite);
        }

        public Task<WishListResponse> UpdateWishListPropertiesExtendedAsync(string customerId, string wishListId, string wishListName, Nullable<bool> isFavorite) {
            return base.Channel.UpdateWishListPropertiesExtendedAsync(customerId, wishListId, wishListName, isFavorite);
        }

        public NullResponse DeleteWishListExtended(string customerId, string wishListId) {
            return base.Channel.DeleteWishListExtended(customerId, wishListId);
        }

        public Task<NullResponse> DeleteWishListExtendedAsync(string customerId, string wishListId) {
            return base.Channel.DeleteWishListExtendedAsync(customerId, wishListId);
        }
    }
}
