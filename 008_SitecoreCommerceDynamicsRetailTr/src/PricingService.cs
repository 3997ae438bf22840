namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.ServiceModel;
  using System.ServiceModel.Activation;
  using System.ServiceModel.Web;
  using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
  using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

  [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
  public class PricingService : PricingServiceBase, IExtendedPricingService
  {
    /// <summary>
    /// The product validator
    /// </summary>
    private static readonly IProductValidator productValidator = new ProductValidator();

    /// <summary>
    /// The search engine
    /// </summary>
    private static readonly ISearchEngine searchEngine = new SearchEngine();

    /// <summary>
    /// The service utility
    /// </summary>
    private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

    /// <summary>
    /// Gets the search engine.
    /// </summary>
    /// <value>
    /// The search engine.
    /// </value>
    protected override ISearchEngine SearchEngine
    {
      get { return searchEngine; }
    }

    /// <summary>
    /// Gets the product validator.
    /// </summary>
    /// <value>
    /// The product validator.
    /// </value>
    protected override IProductValidator ProductValidator
    {
      get { return productValidator; }
    }

    /// <summary>
    /// Gets the service utility.
    /// </summary>
    /// <value>
    /// The service utility.
    /// </value>
    protected override ServiceUtilityBase ServiceUtility
    {
      get { return serviceProxy; }
    }

    /// <summary>
    /// Gets the configuration.
    /// </summary>
    /// <value>
    /// The configuration.
    /// </value>
    protected override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.IConfiguration Configuration
    {
      get
      {
        return new ServiceConfiguration();
      }
    }

    /// <summary>
    /// Gets the active listing prices for the given listings.
    /// </summary>
    /// <param name="listingIds">ListingIds for which prices are being checked.</param>
    /// <returns>The active price response for the given listings.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    public virtual ListingPriceResponse GetActiveListingPriceFiltered(IEnumerable<long> listingIds)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();

      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      if (response.HasErrors)
      {
        return response;
      }

      response = base.GetActiveListingPrice(productIds);
      if (response.HasErrors)
      {
        return response;
      }

      var listingPrices = response.ListingPrices.Where(l => productIds.Any(productId => productId == l.ListingId));

      response.ListingPrices = listingPrices;
      return response;
    }

    /// <summary>
    /// Gets the listing prices.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="customerId">The customer id.</param>
    /// <param name="date">The date.</param>
    /// <returns>The response.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    public virtual ListingPriceResponse GetActiveListingPriceExtended(IEnumerable<long> listingIds, string customerId, DateTime? date)
    {
      return this.GetActiveListingPriceWithAffiliationsAppliedExtended(listingIds, null, customerId, date);
    }

    /// <summary>
    /// Gets the listing prices.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="channelId">The channel id.</param>
    /// <param name="catalogId">The catalog id.</param>
    /// <param name="customerId">The customer id.</param>
    /// <param name="date">The date.</param>
    /// <returns>The response.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    public virtual ListingPriceResponse GetActiveListingPricePerCatalogExtended(IEnumerable<long> listingIds, long channelId, long catalogId, string customerId, DateTime? date)
    {
      return this.GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(listingIds, channelId, catalogId, null, customerId, date);
    }

    /// <summary>
    /// Gets the active listing price with affiliations applied.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier ids.</param>
    /// <param name="customerId">The customer id.</param>
    /// <param name="date">The date.</param>
    /// <returns>The response.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    public virtual ListingPriceResponse GetActiveListingPriceWithAffiliationsAppliedExtended(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds, string customerId, DateTime? date)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();
      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      if (response.HasErrors)
      {
        return response;
      }

      if (date == null || date.Value == DateTime.MinValue)
      {
        date = DateTime.UtcNow;
      }

      if (customerId == null)
      {
        customerId = this.ServiceUtility.GetCurrentCustomerId(false);
      }

      this.ExecuteAfterRequestValidation(
             response,
             () =>
             {
               var listingPrices = this.Controller.GetActiveListingPrice(productIds, 0, null, date.Value, customerId, affiliationLoyaltyTierIds).Where(l => productIds.Any(productId => productId == l.ListingId));
               response.ListingPrices = listingPrices;
             });
      return response;
    }

    /// <summary>
    /// Gets the active listing price per catalog with affiliations applied.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="channelId">The channel id.</param>
    /// <param name="catalogId">The catalog id.</param>
    /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier ids.</param>
    /// <param name="customerId">The customer id.</param>
    /// <param name="date">The date.</param>
    /// <returns>The response.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    public virtual ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds, string customerId, DateTime? date)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();
      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      if (response.HasErrors)
      {
        return response;
      }

      if (date == null || date.Value == DateTime.MinValue)
      {
        date = DateTime.UtcNow;
      }

      if (customerId == null)
      {
        customerId = this.ServiceUtility.GetCurrentCustomerId(false);
      }

      this.ExecuteAfterRequestValidation(
             response,
             () =>
             {
               var listingPrices = this.Controller.GetActiveListingPrice(productIds, channelId, catalogId, date.Value, customerId, affiliationLoyaltyTierIds).Where(l => productIds.Any(productId => productId == l.ListingId));
               response.ListingPrices = listingPrices;
             });
      return response;
    }

    /// <summary>
    /// Gets the active listing prices for the given listings.
    /// </summary>
    /// <param name="listingIds">ListingIds for which prices are being checked.</param>
    /// <returns>The active price response for the given listings.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    [ExcludeFromCodeCoverage]
    public override ListingPriceResponse GetActiveListingPrice(IEnumerable<long> listingIds)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();

      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      return response.HasErrors ? response : base.GetActiveListingPrice(productIds);
    }

    /// <summary>
    /// Gets the active listing prices per catalog for the given listings.
    /// </summary>
    /// <param name="listingIds">ListingIds for which listing prices are being checked.</param>
    /// <param name="channelId">Channel Id to use in the filter.</param>
    /// <param name="catalogId">Catalog Id to use in the filter.</param>
    /// <returns>The active catalog price response for the given listings.</returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    [ExcludeFromCodeCoverage]
    public override ListingPriceResponse GetActiveListingPricePerCatalog(IEnumerable<long> listingIds, long channelId, long catalogId)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();

      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      return response.HasErrors ? response : base.GetActiveListingPricePerCatalog(productIds, channelId, catalogId);
    }

    /// <summary>
    /// Gets the active listing price with affiliations applied.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier ids.</param>
    /// <returns>
    /// The response.
    /// </returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    [ExcludeFromCodeCoverage]
    public override ListingPriceResponse GetActiveListingPriceWithAffiliationsApplied(IEnumerable<long> listingIds, IEnumerable<long> affiliationLoyaltyTierIds)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();
      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      return response.HasErrors ? response : base.GetActiveListingPriceWithAffiliationsApplied(productIds, affiliationLoyaltyTierIds);
    }

    /// <summary>
    /// Gets the active listing price per catalog with affiliations applied.
    /// </summary>
    /// <param name="listingIds">The listing ids.</param>
    /// <param name="channelId">The channel id.</param>
    /// <param name="catalogId">The catalog id.</param>
    /// <param name="affiliationLoyaltyTierIds">The affiliation loyalty tier ids.</param>
    /// <returns>
    /// The response.
    /// </returns>
    [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
    [ExcludeFromCodeCoverage]
    public override ListingPriceResponse GetActiveListingPricePerCatalogWithAffiliationsApplied(IEnumerable<long> listingIds, long channelId, long catalogId, IEnumerable<long> affiliationLoyaltyTierIds)
    {
      var response = new ListingPriceResponse();
      var productIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();

      if (listingIds == null || !productIds.Any())
      {
        response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
      }

      return response.HasErrors ? response : base.GetActiveListingPricePerCatalogWithAffiliationsApplied(productIds, channelId, catalogId, affiliationLoyaltyTierIds);
    }

    /// <summary>
    /// Executes the specified action after validating the request.
    /// </summary>
    /// <param name="response">The service response.</param>
    /// <param name="action">The action that needs to be executed.</param>
    protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var serviceUtility = this.ServiceUtility as ServiceUtility;
      if (serviceUtility != null)
      {
        serviceUtility.SetSslCertPolicy();
      }

      Utilities.ExecuteAndHandleExceptions(response, action);
    }
  }
}
