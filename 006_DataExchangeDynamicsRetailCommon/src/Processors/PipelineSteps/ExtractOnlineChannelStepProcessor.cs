/*
 * Loads the online channel through the CRT endpoint manager, stores it on the Dynamics pipeline
 * context, and copies its hierarchy id, publish status, default customer account and name onto the
 * commerce channel. Missing source-endpoint settings flag an error and stop the step. Any
 * exception during loading is logged and recorded as HasErrors instead of being rethrown.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using System;
using System.Globalization;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
	public class ExtractOnlineChannelStepProcessor : CommercePipelineStepProcessor
	{
		public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
		{
			base.Process(pipelineStep, pipelineContext);
			if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointFrom == null ||
			    pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
			{
				pipelineContext.CommercePipelineContext().HasErrors = true;
				pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
				return;
			}
			try
			{
				var onlineChannel = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings().Manager.GetOnlineChannel();
				pipelineContext.DynamicsPipelineContext().Channel = onlineChannel;
				var commerceChannel = pipelineContext.CommercePipelineContext().Channel;
				// Invariant culture keeps the numeric id's text independent of the server locale.
				commerceChannel.CategoryHierarchyId = onlineChannel.CategoryHierarchyId.ToString(CultureInfo.InvariantCulture);
				// The publish status is stored as its enum name text.
				commerceChannel.PublishStatus = onlineChannel.PublishStatus.ToString();
				commerceChannel.PublishStatusMessage = onlineChannel.PublishStatusMessage;
				commerceChannel.DefaultCustomerAccount = onlineChannel.DefaultCustomerAccount;
				commerceChannel.OnlineChannelName = onlineChannel.OnlineChannelName;
				// Languages come from an extension on the Dynamics context, not from fields copied
				// off the online channel object.
				commerceChannel.Languages = pipelineContext.DynamicsPipelineContext().GetChannelLanguages();
			}
			catch (System.Exception ex)
			{
				pipelineContext.CommercePipelineContext().HasErrors = true;
				pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
			}
		}
	}
}
