/*
 * Field-name constants for the step that chooses between a full-sync and an incremental-sync
 * render template.
 */
using DataExchange.Commerce.Models.PipelineSteps;

namespace DataExchange.DynamicsRetail.Common.Models.PipelineSteps
{
    public class ChooseRenderTemplateStepItemModel : CommerceStepItemModel
    {
        //SitecoreItem Fields
        public const string FullSyncTemplateName = "FullSyncTemplateName";
        public const string IncrementalSyncTemplateName = "IncrementalSyncTemplateName";
    }
}
