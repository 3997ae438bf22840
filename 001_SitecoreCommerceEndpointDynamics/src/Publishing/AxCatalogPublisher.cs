using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Publishing
{
    using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
    using Sitecore.Commerce.Routing.Contexts;

    /// <summary>
    /// Class used to handle actions occuring during product extraction.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class AxCatalogPublisher : ICatalogPublisher
    {
        /// <summary>
        /// Changed and deleted products collected here are stored on the endpoint, not on the
        /// publisher.
        /// </summary>
        private readonly EndpointDynamicsCrt _crtEndPoint;
        private readonly RouteContext _routeContext;

        public AxCatalogPublisher(RouteContext routeContext, EndpointDynamicsCrt endpoint)
        {
            this._routeContext = routeContext;
            _crtEndPoint = endpoint;
        }

        /// <summary>
        /// Method that is called when a catalog has been read.
        /// </summary>
        /// <param name="catalogId">Id for the catalog that was read.</param>
        /// <param name="publisher">The publisher currently used for publishing.</param>
        public void OnCatalogReadCompleted(long catalogId, Publisher publisher)
        {
            _routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Catalog read completed. Catalog Id = {0}.", catalogId));
        }

        /// <summary>
        /// Method that is called when changed products are retrieved.
        /// </summary>
        /// <param name="productResults">Changed Products search result.</param>
        /// <param name="pageNumberInCatalog">Page number of the Changed Products search result.</param>
        /// <param name="catalogId">Id for the catalog, where the products were found.</param>
        public void OnChangedProductsFound(ChangedProductsSearchResult productResults, int pageNumberInCatalog, long catalogId)
        {
            // A null result is ignored without logging.
            if (productResults == null)
            {
                return;
            }

            var changedProducts = productResults.Results;

            // Pages for the same catalog accumulate in one list keyed by catalog id.
            if (!_crtEndPoint.ChangedProducts.ContainsKey(catalogId))
            {
                _crtEndPoint.ChangedProducts.Add(catalogId, new List<Product>());
            }

            _crtEndPoint.ChangedProducts[catalogId].AddRange(changedProducts);
            // Count enumerates the results a second time after they were added.
            _routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Changed Products found. Count = {0} : Page Number = {1} : Catalog Id = {2}.", changedProducts.Count(), pageNumberInCatalog, catalogId));
        }

        /// <summary>
        /// Callback function that is invoked when deletion of specific listings is requested.
        /// </summary>
        /// <param name="ids">A list of product identifications to be deleted.</param>
        public void OnDeleteIndividualProductsRequested(IList<ListingIdentity> ids)
        {
            // ids must not be null; an empty list does nothing and logs nothing.
            if (ids.Count == 0)
            {
                return;
            }

            foreach (var id in ids)
            {
                _routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Delete Individual Products Requested. Catalog Id {0} : Product Id {1}", id.CatalogId, id.ProductId));
                // Each id is logged, then queued on the endpoint for deletion.
                _crtEndPoint.DeletedProducts.Add(id);
            }
        }

        /// <summary>
        /// Callback function that is invoked when deletion of products by catalog identification is requested.
        /// </summary>
        /// <param name="catalogs">The catalog data for which the deletion is requested.</param>
        public void OnDeleteProductsByCatalogIdRequested(Dictionary<string, List<long>> catalogs)
        {
            // Only logs the request; no products are removed or queued here.
            if (catalogs.Count == 0)
            {
                return;
            }

            foreach (var catalog in catalogs)
            {
                // The value is a List<long>, so its type name is written instead of the ids.
                _routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Delete Products By Catalog Id Requested. Catalog name {0} : Id {1}", catalog.Key, catalog.Value));
            }
        }

        /// <summary>
        /// Callback function that is invoked when deletion of products by channel identification is requested.
        /// </summary>
        /// <param name="languageIds">The channel identifications for which the deletion is requested.</param>
        public void OnDeleteProductsByLanguageIdRequested(Dictionary<string, List<string>> languageIds)
        {
            // Only logs the request; no deletion is queued. The list value is formatted as its
            // type name, not its contents.
            if (languageIds.Count == 0)
            {
                return;
            }

            _routeContext.Tracking.LogActivity("OnDeleteProductsByLanguageIdRequested has been called.");
            foreach (var lang in languageIds)
            {
                _routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Delete Products By Language Id Requested. Language name {0} : Id {1}", lang.Key, lang.Value));
            }
        }
    }
}
