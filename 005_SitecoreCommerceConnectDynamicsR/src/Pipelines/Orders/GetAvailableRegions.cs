/*
 * Looks up the states or provinces of one country through the channel service and returns them as
 * a dictionary from StateId to StateName. The country code must be given before any call is made.
 * Service errors decide the success flag, argument exceptions become system messages, and the next
 * processor is called afterwards.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    using System;
    using System.Linq;
    using ChannelService;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Services.Orders;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines a pipeline processor that gets the available states or provinces.
    /// </summary>
    public class GetAvailableRegions : DynamicsPipelineServiceProcessor<IChannelServiceChannel>
    {
        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetAvailableRegionsRequest request;
            GetAvailableRegionsResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            // Checked before the try, so a missing CountryCode is not turned into a system message
            // by the handler below; the exception leaves Process without calling the next
            // processor.
            Assert.ArgumentNotNullOrEmpty(request.CountryCode, "request.CountryCode");

            try
            {
                using (var client = GetClient())
                {
                    var response = client.GetStateProvinceInfo(request.CountryCode);

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        // A duplicate or null StateId makes ToDictionary throw an
                        // ArgumentException subclass; it is caught below, so the whole lookup
                        // fails rather than dropping the entry.
                        var availableRegions = response.StateProvinces.ToDictionary(state => state.StateId, state => state.StateName);
                        result.AvailableRegions = availableRegions;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Call the next processor
            base.Process(args);
        }
    }
}
