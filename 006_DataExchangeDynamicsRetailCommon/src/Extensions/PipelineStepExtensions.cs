/*
 * Typed accessors that fetch the settings plugins for the choose-render-template, map-images and
 * update-channel-history steps from a pipeline step. Each returns whatever GetPlugin gives for
 * that settings type.
 */
using Sitecore.DataExchange.Models;
using DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps;

namespace DataExchange.DynamicsRetail.Common.Extensions
{
    public static class PipelineStepExtensions
    {
        public static ChooseRenderTemplateStepSettings GetChooseRenderTemplateSettings(this PipelineStep pipelineStep)
        {
            return pipelineStep.GetPlugin<ChooseRenderTemplateStepSettings>();
        }

        public static MapImagesStepSettings GetMapImagesStepSettings(this PipelineStep pipelineStep)
        {
            return pipelineStep.GetPlugin<MapImagesStepSettings>();
        }

        public static UpdateChannelHistoryStepSettings GetUpdateChannelHistoryStepSettings(this PipelineStep pipelineStep)
        {
            return pipelineStep.GetPlugin<UpdateChannelHistoryStepSettings>();
        }
    }
}
