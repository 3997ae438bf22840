/*
 * Reads the channel configuration through the CRT endpoint manager, copies it onto the shared
 * pipeline contexts, then publishes the channel. The step first checks that the source endpoint
 * carries CRT settings; if not, it flags the run as failed and stops. An empty sync token means a
 * full export and a non-empty one an incremental export. That choice sets the export type, which
 * the render and history steps read, and is also passed to the configuration request. Failures are
 * not rethrown: each is logged and recorded as HasErrors on the commerce context.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Exceptions;
using DataExchange.DynamicsRetail.Common.Extensions;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using System.Data.SqlClient;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class ExtractChannelConfigurationStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);
            // These checks run outside the try block, so a missing link in the chain would
            // otherwise throw out of the step; here it is logged and flagged instead.
            if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointFrom == null ||
                pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }
            try
            {
                var endpointSettings = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings();
                // A missing token selects Full and any non-empty token selects Incremental; the
                // same test feeds GetChannelConfiguration below.
                pipelineContext.CommercePipelineContext().ExportType = string.IsNullOrEmpty(endpointSettings.SyncToken)
                    ? Commerce.Plugins.Contexts.ExportType.Full
                    : Commerce.Plugins.Contexts.ExportType.Incremental;

                var channelConfiguration = endpointSettings.Manager.GetChannelConfiguration(string.IsNullOrEmpty(endpointSettings.SyncToken));
                pipelineContext.DynamicsPipelineContext().ChannelConfiguration = channelConfiguration;
                var commerceChannel = pipelineContext.CommercePipelineContext().Channel;
                commerceChannel.BingMapsApiKey = channelConfiguration.BingMapsApiKey;
                commerceChannel.CountryRegionIsoCode = channelConfiguration.ChannelCountryRegionISOCode;
                commerceChannel.CompanyCurrency = channelConfiguration.CompanyCurrency;
                commerceChannel.CountryRegionId = channelConfiguration.CountryRegionId;
                commerceChannel.Currencies = channelConfiguration.Currency;
                commerceChannel.DefaultLanguageId = channelConfiguration.DefaultLanguageId;
                commerceChannel.TimeZoneInfoId = channelConfiguration.TimeZoneInfoId;
                // The external id comes from the manager, not the configuration object; the render
                // step builds the output file name from it.
                commerceChannel.ExternalChannelId = endpointSettings.Manager.ChannelId;

                // Publishing runs only after every channel field above is filled, and its
                // exceptions fall into the handlers below.
                endpointSettings.Manager.PublishChannel(pipelineContext);
            }
            catch (IncorrectCrtConfigurationException ex)
            {
                // The specific handlers come first so CRT configuration and SQL failures get their
                // own messages; the last handler catches everything else.
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Incorrect CRT configuration '{0}'. {1}", ex.ConfigurationMessage, ex.ToString());
            }
            catch (SqlException ex)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Sql connection failure. {0}", ex.ToString());
            }
            catch (System.Exception ex)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
            }
        }
    }
}
