/*
 * Adds a category's image IDs to the commerce category's pipe-separated Images string, skipping
 * IDs already present, then strips trailing separators.
 */
using DataExchange.Commerce.Models;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Utilities;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using System.Linq;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Processors.PipelineSteps;

namespace DataExchange.Providers.DynamicsRetail.Processors.PipelineSteps
{
    public class ExtractCategoriesStepProcessor : BaseExtractCategoriesStepProcessor
    {
        protected override void ProcessImages(Category category, CommerceCategory commerceCategory)
        {
            // With no Image, Images is left as it is, including any trailing pipe.
            if (category.Image == null)
            {
                return;
            }

            var richMediaLocationsRichMediaLocations = category.Image.Items;
            if (richMediaLocationsRichMediaLocations != null)
            {
                // The Where filter runs lazily, so each check sees IDs prepended earlier in the
                // loop; Contains is a substring test on the whole string. Starting from "" with
                // IDs a then b gives "a|" and then "b|a|".
                foreach (var imageId in richMediaLocationsRichMediaLocations.Select(item => Utility.GetImageIdFromUrl(item.Url)).Where(imageId => !commerceCategory.Images.Contains(imageId)))
                {
                    commerceCategory.Images = imageId + "|" + commerceCategory.Images;
                }
            }

            // Trims every trailing pipe, so "b|a|" becomes "b|a".
            if (!string.IsNullOrEmpty(commerceCategory.Images) && commerceCategory.Images.EndsWith("|", System.StringComparison.OrdinalIgnoreCase))
            {
                commerceCategory.Images = commerceCategory.Images.TrimEnd('|');
            }
        }
    }
}
