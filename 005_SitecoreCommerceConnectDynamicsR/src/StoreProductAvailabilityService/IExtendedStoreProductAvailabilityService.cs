namespace Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService {
    using ServiceModel = System.ServiceModel;
    using Runtime = System.Runtime;
    using System.CodeDom.Compiler;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceModel.ServiceContractAttribute(ConfigurationName="StoreProductAvailabilityService.IExtendedStoreProductAvailabilityService" +
        "")]
    public interface IExtendedStoreProductAvailabilityService {
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedStoreProductAvailabilityService/GetProductsStockInf" +
            "ormation", ReplyAction="http://tempuri.org/IExtendedStoreProductAvailabilityService/GetProductsStockInf" +
            "ormationResponse")]
        ListingAvailableQuantityResponse GetProductsStockInformation(long[] listingIds);
        
        [ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedStoreProductAvailabilityService/GetProductsStockInf" +
            "ormation", ReplyAction="http://tempuri.org/IExtendedStoreProductAvailabilityService/GetProductsStockInf" +
            "ormationResponse")]
        System.Threading.Tasks.Task<ListingAvailableQuantityResponse> GetProductsStockInformationAsync(long[] listingIds);
    }
}
