/*
 * Turns a pipeline step item into a settings plugin holding two template names, one for full and
 * one for incremental synchronization, for the template id registered in the constructor.
 * AddPlugins delegates to AddStepSettings, which reads both fields and records a warning for each
 * empty one. It then attaches the warnings plugin, if any, before the settings.
 */
namespace DataExchange.DynamicsRetail.Common.Converters.PipelineSteps
{
    using System;

    using Sitecore.DataExchange;
    using Sitecore.DataExchange.Models;
    using Sitecore.DataExchange.Repositories;
    using Sitecore.Services.Core.Model;

    using DataExchange.Commerce.Converters.PipelineSteps;
    using DataExchange.Commerce.Plugins;
    using DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps;

    public class ChooseRenderTemplateStepConverter : CommerceStepConverter
    {
        public ChooseRenderTemplateStepConverter(IItemModelRepository repository)
            : base(repository)
        {
            SupportedTemplateIds.Add(TemplateId);
        }

        protected override void AddPlugins(ItemModel source, PipelineStep pipelineStep)
        {
            this.AddStepSettings(source, pipelineStep);
        }

        /// <summary>
        /// Settings are attached even when both names are missing; for example, with only
        /// IncrementalSyncTemplateName empty, the step gets one warning and settings whose
        /// incremental name is empty.
        /// </summary>
        void AddStepSettings(ItemModel source, PipelineStep pipelineStep)
        {
            var stepSettings = new ChooseRenderTemplateStepSettings
            {
                FullSyncTemplateName = GetStringValue(source, "FullSyncTemplateName"),
                IncrementalSyncTemplateName = GetStringValue(source, "IncrementalSyncTemplateName")
            };

            var itemName = GetStringValue(source, "ItemName");
            var configurationWarnings = new ConfigurationWarnings();

            if (string.IsNullOrEmpty(stepSettings.FullSyncTemplateName))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Full Sync Template Name' configuration", itemName);
            }

            if (string.IsNullOrEmpty(stepSettings.IncrementalSyncTemplateName))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Incremental Sync Template Name' configuration", itemName);
            }

            // An empty warnings object is never attached.
            if (configurationWarnings.HasWarnings)
            {
                pipelineStep.Plugins.Add(configurationWarnings);
            }

            pipelineStep.Plugins.Add(stepSettings);
        }

        static readonly Guid TemplateId = Guid.Parse("{A3224D36-B944-4272-802C-00B99D5C52D4}");
    }
}
