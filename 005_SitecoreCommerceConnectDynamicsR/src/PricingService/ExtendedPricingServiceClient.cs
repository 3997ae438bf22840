namespace Sitecore.Commerce.Connect.DynamicsRetail.PricingService {
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExtendedPricingServiceClient : System.ServiceModel.ClientBase<IExtendedPricingService>, IExtendedPricingService {
        
        public ExtendedPricingServiceClient() {
        }
        
        public ExtendedPricingServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ExtendedPricingServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExtendedPricingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExtendedPricingServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ListingPriceResponse GetActiveListingPriceFiltered(long[] listingIds) {
            return base.Channel.GetActiveListingPriceFiltered(listingIds);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPriceFilteredAsync(long[] listingIds) {
            return base.Channel.GetActiveListingPriceFilteredAsync(listingIds);
        }
        
        public ListingPriceResponse GetActiveListingPriceExtended(long[] listingIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPriceExtended(listingIds, customerId, date);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPriceExtendedAsync(long[] listingIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPriceExtendedAsync(listingIds, customerId, date);
        }
        
        public ListingPriceResponse GetActiveListingPricePerCatalogExtended(long[] listingIds, long channelId, long catalogId, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPricePerCatalogExtended(listingIds, channelId, catalogId, customerId, date);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPricePerCatalogExtendedAsync(long[] listingIds, long channelId, long catalogId, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPricePerCatalogExtendedAsync(listingIds, channelId, catalogId, customerId, date);
        }
        
        public ListingPriceResponse GetActiveListingPriceWithAffiliationsAppliedExtended(long[] listingIds, long[] affiliationLoyaltyTierIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPriceWithAffiliationsAppliedExtended(listingIds, affiliationLoyaltyTierIds, customerId, date);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPriceWithAffiliationsAppliedExtendedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPriceWithAffiliationsAppliedExtendedAsync(listingIds, affiliationLoyaltyTierIds, customerId, date);
        }
        
        public ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(listingIds, channelId, catalogId, affiliationLoyaltyTierIds, customerId, date);
        }
        
        public Task<ListingPriceResponse> GetActiveListingPricePerCatalogWithAffiliationsAppliedExtendedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds, string customerId, Nullable<System.DateTime> date) {
            return base.Channel.GetActiveListingPricePerCatalogWithAffiliationsAppliedExtendedAsync(listingIds, channelId, catalogId, affiliationLoyaltyTierIds, customerId, date);
        }
    }
}
