/*
 * Turns a pipeline step item into a MapImagesStepSettings plugin carrying four item ids as
 * strings: product, category and general image locations and a default image. Each empty id yields
 * its own warning, checked in the order default, category, product, general, so messages appear in
 * that order rather than in the order of the settings initializer. The warnings plugin, if it has
 * entries, is added before the settings, which are attached in every case.
 */
namespace DataExchange.DynamicsRetail.Common.Converters.PipelineSteps
{
    using System;

    using Sitecore.DataExchange;
    using Sitecore.DataExchange.Models;
    using Sitecore.DataExchange.Repositories;
    using Sitecore.Services.Core.Model;

    using Commerce.Converters.PipelineSteps;
    using Commerce.Plugins;
    using Plugins.PipelineSteps;

    public class MapImagesStepConverter : CommerceStepConverter
    {
        public MapImagesStepConverter(IItemModelRepository repository)
            : base(repository)
        {
            SupportedTemplateIds.Add(TemplateId);
        }

        protected override void AddPlugins(ItemModel source, PipelineStep pipelineStep)
        {
            // Values are read as raw strings from the fields ProductImages, CategoryImages,
            // GeneralImages and DefaultImage; these field names differ from the property names, so
            // renaming a field means changing the key here.
            var stepSettings = new MapImagesStepSettings
            {
                ProductImagesItemId = GetStringValue(source, "ProductImages"),
                CategoryImagesItemId = GetStringValue(source, "CategoryImages"),
                GeneralImagesItemId = GetStringValue(source, "GeneralImages"),
                DefaultImageId = GetStringValue(source, "DefaultImage")
            };

            var itemName = GetStringValue(source, "ItemName");
            var configurationWarnings = new ConfigurationWarnings();

            if (string.IsNullOrEmpty(stepSettings.DefaultImageId))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Default Image' configuration", itemName);
            }
            if (string.IsNullOrEmpty(stepSettings.CategoryImagesItemId))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Category Images' configuration", itemName);
            }
            if (string.IsNullOrEmpty(stepSettings.ProductImagesItemId))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'Product Images' configuration", itemName);
            }
            if (string.IsNullOrEmpty(stepSettings.GeneralImagesItemId))
            {
                configurationWarnings.AddWarning("'{0}' is missing 'General Images' configuration", itemName);
            }

            // With all four ids empty, one plugin holding four warnings is attached.
            if (configurationWarnings.HasWarnings)
            {
                pipelineStep.Plugins.Add(configurationWarnings);
            }

            pipelineStep.Plugins.Add(stepSettings);
        }

        static readonly Guid TemplateId = Guid.Parse("{88805431-D4E1-4090-9520-ABCDD436CE7B}");
    }
}
