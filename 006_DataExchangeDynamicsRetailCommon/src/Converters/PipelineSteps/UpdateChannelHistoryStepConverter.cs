/*
 * Turns a pipeline step item into an UpdateChannelHistoryStepSettings plugin holding the id of one
 * channel, read as a Guid. When that id is Guid.Empty, a warnings plugin is attached before the
 * settings, and the settings are attached either way.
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

    public class UpdateChannelHistoryStepConverter : CommerceStepConverter
    {
        public UpdateChannelHistoryStepConverter(IItemModelRepository repository)
            : base(repository)
        {
            SupportedTemplateIds.Add(TemplateId);
        }

        protected override void AddPlugins(ItemModel source, PipelineStep pipelineStep)
        {
            var stepSettings = new UpdateChannelHistoryStepSettings
            {
                ChannelToUpdate = GetGuidValue(source, "ChannelToUpdate")
            };

            var itemName = GetStringValue(source, "ItemName");
            var configurationWarnings = new ConfigurationWarnings();

            if (stepSettings.ChannelToUpdate == Guid.Empty)
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Channel to Update' configuration", itemName);
            }

            if (configurationWarnings.HasWarnings)
            {
                pipelineStep.Plugins.Add(configurationWarnings);
            }

            pipelineStep.Plugins.Add(stepSettings);
        }

        /// <summary>
        /// The id this converter registers in its constructor to claim step items of this template.
        /// </summary>
        static readonly Guid TemplateId = Guid.Parse("{2756DC19-B92D-4F68-9059-95B00730063B}");
    }
}
