/*
 * Chooses the render template for the current export: a full export uses FullSyncTemplateName from
 * the step's settings, and any other export type uses IncrementalSyncTemplateName. The chosen name
 * and the template folder are stored on the shared DynamicsPipelineContext, where later steps can
 * read them. Missing settings and exceptions set HasErrors and are logged instead of thrown.
 */
using System;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Plugins.Contexts;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Models;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class ChooseRenderTemplateStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);

            var chooseRenderTemplateStepSettings = pipelineStep.GetChooseRenderTemplateSettings();
            if (chooseRenderTemplateStepSettings == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(@"Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }

            try
            {
                // Only ExportType.Full selects the full template; every other value takes the
                // incremental branch. The log wording treats a full export as a channel that has
                // not yet been synchronized.
                if (pipelineContext.CommercePipelineContext().ExportType == ExportType.Full)
                {
                    pipelineContext.PipelineBatchContext.Logger.Info(
                        "Channel '{0}' has not been synchronized. Using template '{1}'.", 
                        pipelineContext.CommercePipelineContext().Channel.ExternalChannelId,
                        chooseRenderTemplateStepSettings.FullSyncTemplateName);

                    pipelineContext.DynamicsPipelineContext().RenderTemplateName = chooseRenderTemplateStepSettings.FullSyncTemplateName;
                }
                else
                {
                    pipelineContext.PipelineBatchContext.Logger.Info(
                        "Channel '{0}' has been synchronized. Using template '{1}'.",
                        pipelineContext.CommercePipelineContext().Channel.ExternalChannelId,
                        chooseRenderTemplateStepSettings.IncrementalSyncTemplateName);

                    pipelineContext.DynamicsPipelineContext().RenderTemplateName = chooseRenderTemplateStepSettings.IncrementalSyncTemplateName;
                }

                // The folder is always Templates under the application base directory, not a value
                // from the settings. The separator is appended because Path.Combine adds no
                // trailing one, so a base of C:\App\ gives C:\App\Templates\.
                pipelineContext.DynamicsPipelineContext().TemplateManager.TemplatePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates") + System.IO.Path.DirectorySeparatorChar;
            }
            catch (Exception exception)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(exception.ToString());
                return;
            }
        }
    }
}
