/*
 * Reads the channel's category hierarchy from the Dynamics CRT source endpoint and turns each
 * category into a CommerceCategory on the shared channel, under a synthetic root category that is
 * added first. Parent links are stored as strings that equal other categories' Id values, which
 * keeps the hierarchy intact after the conversion. Subclasses supply image handling through
 * ProcessImages. ProcessLanguages fills the display names and descriptions and gives each category
 * an entry for every language in the channel's list. Failures set HasErrors and are logged.
 */
using System;
using System.Globalization;
using System.Linq;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Utilities;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public abstract class BaseExtractCategoriesStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);

            if (!pipelineStep.HasEndpointSettings() || pipelineStep.GetEndpointSettings().EndpointFrom == null ||
                pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings() == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(@"Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }

            try
            {
                var endpointSettings = pipelineStep.GetEndpointSettings().EndpointFrom.GetDynamicsCrtEndpointSettings();
                // The hierarchy is requested by the Dynamics channel's RecordId.
                var channelCategoryHierarchy = endpointSettings.Manager.GetChannelCategoryHierarchy(pipelineContext.DynamicsPipelineContext().Channel.RecordId);

                // The root is added before the loop, so it comes ahead of every fetched category
                // in Channel.Categories, and its Id "Departments" is the value top-level
                // categories point to.
                AddDefaultCategory(pipelineContext, "Departments");
                foreach (var category in channelCategoryHierarchy.Results)
                {
                    var commerceCategory = new CommerceCategory
                    {
                        Definition = "GeneralCategory",
                        Name = category.Name,
                        IsSearchable = "0",
                        PrimaryParentCategory = category.ParentCategory == 0 ? "Departments" : category.ParentCategory.ToString(CultureInfo.InvariantCulture),
                        ExternalSettings = string.Empty,
                        ExternalId = pipelineContext.GetDeterministicGuid($"{category.Name}/{category.RecordId}"),
                        LastModified = DateTime.Now,
                        Brand = string.Empty,
                        Id = category.RecordId.ToString(CultureInfo.InvariantCulture),
                        DisplayName = new Localized<string>(),
                        Description = new Localized<string>(),
                        Images = string.Empty
                    };

                    this.ProcessImages(category, commerceCategory);
                    this.ProcessLanguages(pipelineContext, category, commerceCategory);
                    pipelineContext.CommercePipelineContext().Channel.Categories.Add(commerceCategory);
                }

            }
            catch (Exception exception)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(exception.ToString());
            }
        }

        protected virtual void AddDefaultCategory(PipelineContext pipelineContext, string name)
        {
            // The channel default language is mapped to a specific culture name, so the root's
            // texts are keyed the same way as the translated names in ProcessLanguages.
            var language = Utility.MapLanguageString(pipelineContext.CommercePipelineContext().Channel.DefaultLanguageId);

            var commerceCategory = new CommerceCategory
            {
                Name = name,
                DisplayName = new Localized<string>(language, name),
                Definition = "GeneralCategory",
                Id = name,
                Brand = string.Empty,
                Images = string.Empty,
                Description = new Localized<string>(language, name),
                PrimaryParentCategory = string.Empty,
                LastModified = DateTime.Now,
                ExternalId = pipelineContext.GetDeterministicGuid($"{pipelineContext.CommercePipelineContext().Channel.OnlineChannelName}/{name}"),
                CategoryDataSource = string.Empty
            };

            pipelineContext.CommercePipelineContext().Channel.Categories.Add(commerceCategory);
        }

        /// <summary>
        /// Implementations fill commerceCategory.Images, which starts as an empty string.
        /// </summary>
        protected abstract void ProcessImages(Category category, CommerceCategory commerceCategory);

        protected virtual void ProcessLanguages(PipelineContext pipelineContext, Category category, CommerceCategory commerceCategory)
        {
            var channelLanguages = pipelineContext.DynamicsPipelineContext().GetChannelLanguages();

            // The channel languages arrive as one comma-separated string, and each entry is used
            // as given, without trimming.
            var languages = channelLanguages.Split(new[] { ',' });

            foreach (TextValueTranslation translation in category.NameTranslations)
            {
                // Ampersands are escaped; "Bed & Bath" becomes "Bed &amp; Bath". The same text is
                // used for both DisplayName and Description.
                commerceCategory.DisplayName.Add(Utility.MapLanguageString(translation.Language),
                    translation.Text.Replace("&", "&amp;"));

                commerceCategory.Description.Add(Utility.MapLanguageString(translation.Language),
                    translation.Text.Replace("&", "&amp;"));
            }

            // The comparison uses mapped names, so a list entry "en-us" matches a translation
            // stored as "en-US". Each listed language with no translation then gets empty strings,
            // e.g. list "en-us,de-de" with only an English translation adds "de-DE" with empty
            // text.
            var missingTranslateLang = languages.Where(language => !commerceCategory.DisplayName.Values.ContainsKey(Utility.MapLanguageString(language)));
            foreach (var language in missingTranslateLang)
            {
                commerceCategory.DisplayName.Add(Utility.MapLanguageString(language), string.Empty);
                commerceCategory.Description.Add(Utility.MapLanguageString(language), string.Empty);
            }
        }
    }
}
