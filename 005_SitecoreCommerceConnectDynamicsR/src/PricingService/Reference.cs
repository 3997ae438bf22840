namespace Sitecore.Commerce.Connect.DynamicsRetail.PricingService {
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PricingService.IExtendedPricingService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IExtendedPricingService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceFiltered", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceFilteredRespo" +
            "nse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPriceFiltered(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceFiltered", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceFilteredRespo" +
            "nse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPriceFilteredAsync(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceExtendedRes" +
            "ponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPriceExtended(long[] listingIds, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceExtendedRes" +
            "ponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPriceExtendedAsync(long[] listingIds, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalogExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalog" +
            "ExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPricePerCatalogExtended(long[] listingIds, long channelId, long catalogId, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalogExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalog" +
            "ExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPricePerCatalogExtendedAsync(long[] listingIds, long channelId, long catalogId, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceWithAffiliationsAp" +
            "pliedExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceWithAffil" +
            "iationsAppliedExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPriceWithAffiliationsAppliedExtended(long[] listingIds, long[] affiliationLoyaltyTierIds, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceWithAffiliationsAp" +
            "pliedExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPriceWithAffil" +
            "iationsAppliedExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPriceWithAffiliationsAppliedExtendedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalogWithAffil" +
            "iationsAppliedExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPric" +
            "ePerCatalogWithAffiliationsAppliedExtendedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds, string customerId, System.Nullable<System.DateTime> date);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IExtendedPricingService/GetActiveListingPricePerCatalogWithAffil" +
            "iationsAppliedExtended", ReplyAction="http://tempuri.org/IExtendedPricingService/GetActiveListingPric" +
            "ePerCatalogWithAffiliationsAppliedExtendedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPricePerCatalogWithAffiliationsAppliedExtendedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds, string customerId, System.Nullable<System.DateTime> date);
    }

    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PricingService.IPricingService")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IPricingService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPrice", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPriceResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPrice(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPrice", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPriceResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPriceAsync(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPriceWithAffiliationsApplied", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPriceWithAffiliationsA" +
            "ppliedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(long[] listingIds, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPriceWithAffiliationsApplied", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPriceWithAffiliationsA" +
            "ppliedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPriceWithAffiliationsAppliedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalog", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPricePerCatalog(long[] listingIds, long channelId, long catalogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalog", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPricePerCatalogAsync(long[] listingIds, long channelId, long catalogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogWithAffiliationsAp" +
            "plied", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogWithAffiliatio" +
            "nsAppliedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogWithAffiliationsAp" +
            "plied", ReplyAction="http://tempuri.org/IPricingService/GetActiveListingPricePerCatalogWithAffiliatio" +
            "nsAppliedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetActiveListingPricePerCatalogWithAffiliationsAppliedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscount", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountRe" +
            "sponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetIndependentProductPriceDiscount(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscount", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountRe" +
            "sponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetIndependentProductPriceDiscountAsync(long[] listingIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPerCatalog", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPe" +
            "rCatalogResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetIndependentProductPriceDiscountPerCatalog(long[] listingIds, long channelId, long catalogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPerCatalog", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPe" +
            "rCatalogResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetIndependentProductPriceDiscountPerCatalogAsync(long[] listingIds, long channelId, long catalogId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountWithAffiliatio" +
            "nsApplied", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountWithAff" +
            "iliationsAppliedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetIndependentProductPriceDiscountWithAffiliationsApplied(long[] listingIds, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountWithAffiliatio" +
            "nsApplied", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountWithAff" +
            "iliationsAppliedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetIndependentProductPriceDiscountWithAffiliationsAppliedAsync(long[] listingIds, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPerCatalogWit" +
            "hAffiliationsApplied", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDisco" +
            "untPerCatalogWithAffiliationsAppliedResponse")]
        Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse GetIndependentProductPriceDiscountPerCatalogWithAffiliationsApplied(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPricingService/GetIndependentProductPriceDiscountPerCatalogWit" +
            "hAffiliationsApplied", ReplyAction="http://tempuri.org/IPricingService/GetIndependentProductPriceDisco" +
            "untPerCatalogWithAffiliationsAppliedResponse")]
        System.Threading.Tasks.Task<Sitecore.Commerce.Connect.DynamicsRetail.PricingService.ListingPriceResponse> GetIndependentProductPriceDiscountPerCatalogWithAffiliationsAppliedAsync(long[] listingIds, long channelId, long catalogId, long[] affiliationLoyaltyTierIds);
    }
}
