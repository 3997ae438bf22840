namespace Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="StoreProductAvailabilityService.IStoreProductAvailabilityService")]
    public interface IStoreProductAvailabilityService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresWithAvailabi" +
            "lity", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresWithAvailabi" +
            "lityResponse")]
        StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, TransactionItem[] items);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresWithAvailabi" +
            "lity", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresWithAvailabi" +
            "lityResponse")]
        System.Threading.Tasks.Task<StoreProductAvailabilityResponse> GetNearbyStoresWithAvailabilityAsync(decimal latitude, decimal longitude, TransactionItem[] items);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetListingAvailableQuantiti" +
            "es", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetListingAvailableQuantiti" +
            "esResponse")]
        ListingAvailableQuantityResponse GetListingAvailableQuantities(long[] listingIds);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetListingAvailableQuantiti" +
            "es", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetListingAvailableQuantiti" +
            "esResponse")]
        System.Threading.Tasks.Task<ListingAvailableQuantityResponse> GetListingAvailableQuantitiesAsync(long[] listingIds);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStores", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresResponse")]
        StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStores", ReplyAction="http://tempuri.org/IStoreProductAvailabilityService/GetNearbyStoresResponse")]
        System.Threading.Tasks.Task<StoreLocationResponse> GetNearbyStoresAsync(decimal latitude, decimal longitude, int distance);
    }
}
