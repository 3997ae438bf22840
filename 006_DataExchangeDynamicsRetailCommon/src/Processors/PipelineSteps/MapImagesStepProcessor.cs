/*
 * Replaces image name lists on catalog products, product-master variants and categories with
 * values that the ImagesManager resolves from the step's settings. Missing settings flag an error.
 * If any of the four ids is empty, the step does nothing. Products and variants hold '|'-separated
 * image names, which are split and passed to GetImages under the product images item. An empty
 * list falls back to the default image id. Categories resolve a single image, trying the category
 * images item first and then the product images item. Any exception is logged and marks HasErrors.
 */
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Processors.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Plugins.Managers;
using DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Models;
using System;
using System.Linq;
using System.Globalization;

namespace DataExchange.DynamicsRetail.Common.Processors.PipelineSteps
{
    public class MapImagesStepProcessor : CommercePipelineStepProcessor
    {
        public override void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            base.Process(pipelineStep, pipelineContext);
            var settings = pipelineStep.GetMapImagesStepSettings();
            if (settings == null)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error("Settings for step '{0}' were not found", pipelineStep.Name);
                return;
            }
            try
            {
                if (string.IsNullOrEmpty(settings.DefaultImageId) ||
                    string.IsNullOrEmpty(settings.CategoryImagesItemId) ||
                    string.IsNullOrEmpty(settings.ProductImagesItemId) ||
                    string.IsNullOrEmpty(settings.GeneralImagesItemId))
                {
                    // Returns without setting HasErrors, so a step whose ids are not all
                    // configured is skipped quietly.
                    return;
                }

                // Products are flattened across all catalogs via ChildProducts. Variants are
                // handled only for products that are CommerceProductMaster instances.
                foreach (var product in pipelineContext.CommercePipelineContext().Channel.Catalogs.SelectMany(catalog => catalog.ChildProducts))
                {
                    this.MapProductImages(settings, product, pipelineContext);

                    if (product is CommerceProductMaster productMaster)
                    {
                        foreach (var productMasterVariant in productMaster.Variants)
                        {
                            this.MapVariantImages(settings, productMasterVariant, pipelineContext);
                        }
                    }
                }

                foreach (var category in pipelineContext.CommercePipelineContext().Channel.Categories)
                {
                    this.MapCategoryImages(settings, category, pipelineContext);
                }
            }
            catch (System.Exception ex)
            {
                pipelineContext.CommercePipelineContext().HasErrors = true;
                pipelineContext.PipelineBatchContext.Logger.Error(ex.ToString());
            }
        }

        protected virtual void MapProductImages(MapImagesStepSettings endpointSettings, CommerceProduct product, PipelineContext pipelineContext)
        {
            // A product with this fixed id, or whose display name is "gift card" in any letter
            // case, first gets a fixed list of five image names, which is then mapped like any
            // other list.
            if (product.Id.Equals("22565422120", StringComparison.OrdinalIgnoreCase) ||
                product.DisplayName != null && product.DisplayName.ToLower(CultureInfo.InvariantCulture).Equals("gift card", StringComparison.OrdinalIgnoreCase))
            {
                product.Images = "9999_000_001|9999_001_001|9999_002_001|9999_003_001|9999_004_001";
            }

            // An empty list is replaced by the default image id as it stands, and the manager is
            // not called.
            if (string.IsNullOrEmpty(product.Images))
            {
                product.Images = endpointSettings.DefaultImageId;
                return;
            }

            // Example: "a|b" splits into "a" and "b", which GetImages resolves under the product
            // images item, also given the default id; its returned string replaces the list.
            var names = product.Images.Split('|');
            var mappedImages = endpointSettings.Manager.GetImages(endpointSettings.ProductImagesItemId, endpointSettings.DefaultImageId, names, pipelineContext);
            product.Images = mappedImages;
        }

        protected virtual void MapVariantImages(MapImagesStepSettings endpointSettings, CommerceProductVariant variant, PipelineContext pipelineContext)
        {
            if (string.IsNullOrEmpty(variant.Images))
            {
                variant.Images = endpointSettings.DefaultImageId;
                return;
            }

            // Variants are looked up under the same product images item as their master products.
            var names = variant.Images.Split("|".ToCharArray());
            var mappedImages = endpointSettings.Manager.GetImages(endpointSettings.ProductImagesItemId, endpointSettings.DefaultImageId, names, pipelineContext);
            variant.Images = mappedImages;
        }

        protected virtual void MapCategoryImages(MapImagesStepSettings endpointSettings, CommerceCategory category, PipelineContext pipelineContext)
        {
            // An empty category image is left unchanged; unlike products, no default id is
            // applied.
            if (string.IsNullOrEmpty(category.Images))
            {
                return;
            }

            // Example: "Summer Sale" is looked up as "Summer_Sale" under the category item. If
            // that yields nothing, the original "Summer Sale" is tried under the product item.
            var name = category.Images.Replace(" ", "_");
            var mappedImage = endpointSettings.Manager.GetImageGuid(endpointSettings.CategoryImagesItemId, name, pipelineContext);
            if (string.IsNullOrEmpty(mappedImage))
            {
                mappedImage = endpointSettings.Manager.GetImageGuid(endpointSettings.ProductImagesItemId, category.Images, pipelineContext);
            }

            // The result may still be null or empty if neither lookup returned a value.
            category.Images = mappedImage;
        }
    }
}
