namespace Sitecore.Commerce.Connect.DynamicsRetail.PricingService {
    using System.ServiceModel;
    using System.Threading.Tasks;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PricingServiceClient : System.ServiceModel.ClientBase<IPricingService>, IPricingService {
        
        public PricingServiceClient() {
        }
        
        public PricingServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PricingServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PricingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PricingServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ListingPriceResponse GetActiveListingPrice(long[] listingIds) {
            return base.Channel.GetActiveListingPrice(listingIds);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPriceAsync(long[] listingIds) {
            return base.Channel.GetActiveListingPriceAsync(listingIds);
        }
        
        public ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(long[] listingIds, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetActiveListingPriceWithAffiliationsApplied(listingIds, affiliationLoyaltyTierIds);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPriceWithAffiliationsAppliedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetActiveListingPriceWithAffiliationsAppliedAsync(listingIds, affiliationLoyaltyTierIds);
        }
        
        public ListingPriceResponse GetActiveListingPricePerCatalog(long[] listingIds, long channelId, long catalogId) {
            return base.Channel.GetActiveListingPricePerCatalog(listingIds, channelId, catalogId);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPricePerCatalogAsync(long[] listingIds, long channelId, long catalogId) {
            return base.Channel.GetActiveListingPricePerCatalogAsync(listingIds, channelId, catalogId);
        }
        
        public ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetActiveListingPricePerCatalogWithAffiliationsApplied(listingIds, channelId, catalogId, affiliationLoyaltyTierIds);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPricePerCatalogWithAffiliationsAppliedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetActiveListingPricePerCatalogWithAffiliationsAppliedAsync(listingIds, channelId, catalogId, affiliationLoyaltyTierIds);
        }
        
        public ListingPriceResponse GetIndependentProductPriceDiscount(long[] listingIds) {
            return base.Channel.GetIndependentProductPriceDiscount(listingIds);
        }
        
        public Task<ListingPriceResponse> GetIndependentProductPriceDiscountAsync(long[] listingIds) {
            return base.Channel.GetIndependentProductPriceDiscountAsync(listingIds);
        }
        
        public ListingPriceResponse GetIndependentProductPriceDiscountPerCatalog(long[] listingIds, long channelId, long catalogId) {
            return base.Channel.GetIndependentProductPriceDiscountPerCatalog(listingIds, channelId, catalogId);
        }
        
        public Task<ListingPriceResponse> GetIndependentProductPriceDiscountPerCatalogAsync(long[] listingIds, long channelId, long catalogId) {
            return base.Channel.GetIndependentProductPriceDiscountPerCatalogAsync(listingIds, channelId, catalogId);
        }
        
        public ListingPriceResponse GetIndependentProductPriceDiscountWithAffiliationsApplied(long[] listingIds, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetIndependentProductPriceDiscountWithAffiliationsApplied(listingIds, affiliationLoyaltyTierIds);
        }
        
        public Task<ListingPriceResponse> GetIndependentProductPriceDiscountWithAffiliationsAppliedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetIndependentProductPriceDiscountWithAffiliationsAppliedAsync(listingIds, affiliationLoyaltyTierIds);
        }
        
        public ListingPriceResponse GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(listingIds, channelId, catalogId, affiliationLoyaltyTierIds);
        }
        
        public Task<ListingPriceResponse> GetIndependentProductPriceDiscountPerCatalogWithAffiliationsAppliedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds) {
            return base.Channel.GetIndependentProductPriceDiscountPerCatalogWithAffiliationsAppliedAsync(listingIds, channelId, catalogId, affiliationLoyaltyTierIds);
        }
    }
}
