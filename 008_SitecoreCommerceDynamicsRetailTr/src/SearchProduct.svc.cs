/*
 * Exposes JSON POST endpoints for store availability near a location, available quantities per
 * listing, and nearby stores. Each endpoint first gathers argument errors into a new response
 * object. It calls the base implementation only when that response has no errors, and otherwise
 * returns the errors. The base class gets its collaborators from overridden properties: static
 * instances shared by every request, plus a new ServiceConfiguration on each read. Actions run
 * through ExecuteAfterRequestValidation, which installs a certificate validation callback before
 * the action executes.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Extensions;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Store product availability service.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class StoreProductAvailabilityService : StoreProductAvailabilityServiceBase
    {
        /// <summary>
        /// Gets the search engine.
        /// </summary>
        protected override ISearchEngine SearchEngine
        {
            // Backed by a static readonly field, so one SearchEngine instance serves every service
            // instance and request.
            get { return searchEngine; }
        }

        /// <summary>
        /// Gets the product validator.
        /// </summary>
        protected override IProductValidator ProductValidator
        {
            get { return productValidator; }
        }

        /// <summary>
        /// Gets the service utility.
        /// </summary>
        protected override ServiceUtilityBase ServiceUtility
        {
            get
            {
                // Returned as the base type; ExecuteAfterRequestValidation casts it back to
                // ServiceUtility to reach SetSslCertPolicy, which the base type lacks.
                return serviceProxy;
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        protected override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.IConfiguration Configuration
        {
            // Builds a new ServiceConfiguration on every read; it holds no fields, so each one
            // reads the culture from the current cookie.
            get { return new ServiceConfiguration(); }
        }

        /// <summary>
        /// The product validator.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();

        /// <summary>
        /// The search engine.
        /// </summary>
        private static readonly ISearchEngine searchEngine = new SearchEngine();

        /// <summary>
        /// The service utility.
        /// </summary>
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <summary>
        /// Gets the nearby stores with availability.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude</param>
        /// <param name="items">The line items.</param>
        /// <returns>Search results.</returns>
        [WebInvoke(
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override StoreProductAvailabilityResponse GetNearbyStoresWithAvailability(decimal latitude, decimal longitude, IEnumerable<TransactionItem> items)
        {
            // Errors accumulate on this one response, so several bad arguments are all reported
            // together; for example, latitude 0 and an empty item list give two errors.
            var response = new StoreProductAvailabilityResponse();
            // Only an exact zero is treated as missing and reported as an ArgumentNullException;
            // any other value, negative ones included, passes.
            if (latitude == 0M)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("latitude")));
            }

            if (longitude == 0M)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("longitude")));
            }

            // Reuses the argument when it is already an array and otherwise enumerates it once
            // into an array. The Any check and the base call then share that array instead of
            // enumerating a lazy sequence twice. A null argument becomes an empty array.
            var transactionItems = items as TransactionItem[] ?? (items ?? Enumerable.Empty<TransactionItem>()).ToArray();

            // Null and empty are reported as the same missing-items error.
            if (items == null || !transactionItems.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("items")));
            }

            // The base call receives the materialized array, not the original sequence.
            if (!response.HasErrors)
            {
                return base.GetNearbyStoresWithAvailability(latitude, longitude, transactionItems);
            }

            // Returned with Errors filled and no results.
            return response;
        }

        /// <summary>
        /// Gets the available quantities for the provided listing Ids.
        /// </summary>
        /// <param name="listingIds">A collection of listing Ids.</param>
        /// <returns>Available quantities.</returns>
        [WebInvoke(
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override ListingAvailableQuantityResponse GetListingAvailableQuantities(IEnumerable<long> listingIds)
        {
            var response = new ListingAvailableQuantityResponse();
            // Same pattern as the items check: no copy for arrays, and null becomes empty, so the
            // check below can treat both alike.
            var appliedLineIds = listingIds as long[] ?? (listingIds ?? Enumerable.Empty<long>()).ToArray();
            if (listingIds == null || !appliedLineIds.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listingIds")));
            }

            if (!response.HasErrors)
            {
                return base.GetListingAvailableQuantities(appliedLineIds);
            }

            return response;
        }

        /// <summary>
        /// Gets the nearby stores.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude</param>
        /// <param name="distance">The distance.</param>
        /// <returns>Search results.</returns>
        [WebInvoke(
            Method = "POST",
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override StoreLocationResponse GetNearbyStores(decimal latitude, decimal longitude, int distance)
        {
            StoreLocationResponse response = new StoreLocationResponse();
            // Distance is not checked, so any int, zero or negative included, reaches the base
            // call when both coordinates are non-zero.
            if (latitude == 0M)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("latitude")));
            }

            if (longitude == 0M)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("longitude")));
            }

            if (!response.HasErrors)
            {
                return base.GetNearbyStores(latitude, longitude, distance);
            }

            return response;
        }

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="action">The action.</param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // Unlike the endpoint checks, this throws instead of adding to the response's errors.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // If ServiceUtility returned some other ServiceUtilityBase, the cast gives null and
            // the certificate policy is left as it was.
            ServiceUtility serviceUtility = ServiceUtility as ServiceUtility;
            if (serviceUtility != null)
            {
                // Replaces the static ServicePointManager callback for the whole application
                // domain, not just this request. It accepts a certificate only when the SSL policy
                // error value is None.
                serviceUtility.SetSslCertPolicy();
            }

            // Runs only after the callback is set, so outgoing HTTPS calls made by the action use
            // it.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="action">The action.</param>
        protected override void Execute(ServiceResponse response, Action action)
        {
            // Base-class paths routed here fail with NotSupportedException rather than running the
            // action.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Executes for authorized user.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="action">The action.</param>
        protected override void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action)
        {
            // Same as Execute: the user-id action is never invoked, and callers get
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
