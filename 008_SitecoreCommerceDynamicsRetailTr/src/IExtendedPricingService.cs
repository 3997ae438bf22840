/*
 * Declares the WCF pricing contract, exposing each method as a service operation. Every operation
 * takes a collection of listing ids and returns a ListingPriceResponse. The variants add
 * parameters in layers: first a customer id with an optional date, then a channel and catalog id
 * pair, and then affiliation loyalty tier ids.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedPricingService
    {
        [OperationContract]
        ListingPriceResponse GetActiveListingPriceFiltered(IEnumerable<long> listingIds);

        /// <summary>
        /// The date is a nullable DateTime, so callers may pass null.
        /// </summary>
        [OperationContract]
        ListingPriceResponse GetActiveListingPriceExtended(IEnumerable<long> listingIds, string customerId, DateTime? date);

        [OperationContract]
        ListingPriceResponse GetActiveListingPricePerCatalogExtended(IEnumerable<long> listingIds, long channelId, long catalogId, string customerId, DateTime? date);

        [OperationContract]
        ListingPriceResponse GetActiveListingPriceWithAffiliationsAppliedExtended(
            IEnumerable<long> listingIds,
            IEnumerable<long> affiliationLoyaltyTierIds,
            string customerId,
            DateTime? date);

        /// <summary>
        /// Combines the per-catalog parameters and the affiliation parameters of the two operations
        /// above it.
        /// </summary>
        [OperationContract]
        ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(
            IEnumerable<long> listingIds,
            long channelId,
            long catalogId,
            IEnumerable<long> affiliationLoyaltyTierIds,
            string customerId,
            DateTime? date);
    }
}
