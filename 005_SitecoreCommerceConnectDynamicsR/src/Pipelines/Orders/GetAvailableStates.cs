/*
 * Fetches the states or provinces of one country from the retail channel service and stores them
 * in the result as a dictionary from state ID to name.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.ChannelService;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Diagnostics;
using System;
using System.Linq;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    public class GetAvailableStates : DynamicsPipelineServiceProcessor<IChannelServiceChannel>
    {
        /// <summary>
        /// Gets the states available for the specified country.
        /// </summary>
        /// <param name="args"></param>
        public override void Process(ServicePipelineArgs args)
        {
            GetAvailableStatesRequest request;
            GetAvailableStatesResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);
            // The country code check runs before the try, so an empty code is not caught below and
            // turned into a failed result.
            Assert.ArgumentNotNullOrEmpty(request.CountryCode, "request.CountryCode");

            try
            {
                using (var client = this.GetClient())
                {
                    var response = client.GetStateProvinceInfo(request.CountryCode);
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
                    if (result.Success)
                    {
                        // ToDictionary throws ArgumentException on a repeated StateId and
                        // ArgumentNullException on a null list or key; the catch below records
                        // both as a failed result.
                        var states = response.StateProvinces.ToDictionary((state) => state.StateId, (state) => state.StateName);
                        result.AvailableStates = states;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Runs after the states are filled, on success and failure alike.
            base.Process(args);
        }
    }
}
