/*
 * Reads the channel's countries or regions from the channel service and returns them as a
 * dictionary from country code to country name. Service errors decide the success flag, and
 * argument exceptions become system messages. The next processor is called afterwards.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    using System;
    using System.Linq;
    using Sitecore.Commerce.Connect.DynamicsRetail.ChannelService;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders;

    /// <summary>
    /// Defines a pipeline processor that gets the available countries or regions.
    /// </summary>
    public class GetAvailableCountries : DynamicsPipelineServiceProcessor<IChannelServiceChannel>
    {
        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetAvailableCountriesRequest request;
            GetAvailableCountriesResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);


            try
            {
                using (var client = GetClient())
                {
                    var response = client.GetChannelCountryRegionInfo();

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        // Example: a country with code "US" and name "United States" becomes the
                        // entry "US" → "United States". ToDictionary throws ArgumentException on a
                        // repeated code and ArgumentNullException on a null code; both are caught
                        // below, so the whole result fails rather than losing one entry.
                        var availableCountries = response.Countries.ToDictionary(country => country.CountryCode, country => country.CountryName);
                        result.AvailableCountries = availableCountries;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Covers ArgumentException and its subclasses, including the ones ToDictionary can
                // throw above.
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Call the next processor
            base.Process(args);
        }
    }
}
