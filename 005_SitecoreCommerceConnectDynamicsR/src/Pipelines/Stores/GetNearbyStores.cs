/*
 * Asks the Dynamics Retail store-availability service for stores within a distance of a coordinate
 * and turns each returned store into an entity on the pipeline result. Process takes a typed
 * request and result from the args, checks the inputs, opens one service client for the call, and
 * decides success from the response errors. Stores are translated only when that check passes, and
 * an ArgumentException is recorded as a failure message.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Stores
{
    using System;
    using System.Linq;

    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
    using Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores;
    using Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines the GetNearbyStores class.
    /// </summary>
    public class GetNearbyStores : DynamicsPipelineServiceProcessor<IStoreProductAvailabilityServiceChannel>
    {
        /// <summary>
        /// The process method for the GetNearbyStores class.
        /// </summary>
        /// <param name="args">The service pipeline argument.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetNearbyStoresRequest request;
            GetNearbyStoresResult result;
            // The typed request and result are extracted before the try, so the catch block can
            // write to result.
            PipelineUtility.ValidateArguments(args, out request, out result);
            try
            {
                Assert.IsNotNull(request.Latitude, "request.Latitude");
                Assert.IsNotNull(request.Longitude, "request.Longitude");
                Assert.IsNotNull(request.Distance, "request.Distance");

                // The using block disposes the channel even if the service call throws.
                using (IStoreProductAvailabilityServiceChannel client = this.GetClient())
                {
                    StoreLocationResponse storeLocationResponse = client.GetNearbyStores(request.Latitude, request.Longitude, request.Distance);
                    // The response errors and the result go to HandleResponseErrors, and its
                    // return value alone sets Success.
                    result.Success = PipelineUtility.HandleResponseErrors(storeLocationResponse.Errors, result);
                    if (result.Success)
                    {
                        // On failure Stores is never assigned, so callers must check Success
                        // first.
                        result.Stores = storeLocationResponse.Stores.Select(store => this.TranslateStoreToEntity(store, result)).ToList();
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Base processing also runs after a caught ArgumentException.
            base.Process(args);
        }
    }
}
