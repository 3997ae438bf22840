/*
 * Settings holding two template names, one for full and one for incremental synchronization runs.
 */
using DataExchange.Commerce.Plugins.PipelineSteps;

namespace DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps
{
	public class ChooseRenderTemplateStepSettings : CommerceStepSettings
	{
		public string FullSyncTemplateName { get; set; }
		public string IncrementalSyncTemplateName { get; set; }
	}
}
