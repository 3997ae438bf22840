/*
 * Finds nearby stores together with stock availability for a list of Commerce Server inventory
 * products. Process first converts the requested products into Dynamics Retail transaction items
 * that carry numeric product ids. It then opens one service client and sends the coordinate and
 * those items. When the response holds no blocking errors, it translates each store against the
 * original request products. Error handling matches the nearby-stores processor: the response
 * errors decide Success, and an ArgumentException becomes a failure message.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Stores
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
    using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines.Arguments;
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
    using Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores;
    using Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines the GetNearbyStoresWithAvailability class.
    /// </summary>
    public class GetNearbyStoresWithAvailability : DynamicsPipelineServiceProcessor<IStoreProductAvailabilityServiceChannel>
    {
        /// <summary>
        /// The process method for the GetNearbyStoresWithAvailability class.
        /// </summary>
        /// <param name="args">The service pipeline argument.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetNearbyStoresWithAvailabilityRequest request;
            GetNearbyStoresWithAvailabilityResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);
            try
            {
                Assert.IsNotNull(request.Latitude, "request.Latitude");
                Assert.IsNotNull(request.Longitude, "request.Longitude");
                Assert.IsNotNull(request.Products, "request.Products");
                // ToArray converts every product before any client is created, so a bad id stops
                // the call before it reaches the service.
                var transactionItems = this.TranslateToCartItems(request.Products).ToArray();
                using (IStoreProductAvailabilityServiceChannel client = this.GetClient())
                {
                    StoreProductAvailabilityResponse storeProductAvailabilityResponse = client.GetNearbyStoresWithAvailability(
                        request.Latitude,
                        request.Longitude,
                        transactionItems);
                    result.Success = PipelineUtility.HandleResponseErrors(storeProductAvailabilityResponse.Errors, result);
                    if (result.Success)
                    {
                        // The original request products are passed along so each store's
                        // availability can be matched back to what was asked for. The translation
                        // itself runs when ToList enumerates the sequence.
                        IEnumerable<StoreAvailability> stores = storeProductAvailabilityResponse.Stores.Select(store => this.TranslateStoreAvailabilityToEntity(store, request.Products, result));
                        result.Stores = stores.ToList();
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // This runs after the catch as well, so later processors see failed results too.
            base.Process(args);
        }

        /// <summary>
        /// Translates Commerce Server products to Dynamics Retail transaction items.
        /// </summary>
        /// <param name="products">The products.</param>
        /// <returns>The Retail transaction items.</returns>
        protected virtual IEnumerable<TransactionItem> TranslateToCartItems(IEnumerable<CommerceInventoryProduct> products)
        {
            // A variant id takes precedence over the product id. For example, ProductId "1001"
            // with an empty VariantId yields 1001, and VariantId "57" yields 57. Both are parsed
            // with the invariant culture.
            return products.Select(product => new TransactionItem
            {
                ProductId = string.IsNullOrEmpty(product.VariantId) ? Convert.ToInt64(product.ProductId, CultureInfo.InvariantCulture) : Convert.ToInt64(product.VariantId, CultureInfo.InvariantCulture)
            }).ToList();
        }
    }
}
