/*
 * Settings for image mapping: item ids to search for product, category and general images, a
 * fallback image id, and the lookup manager.
 */
using DataExchange.Commerce.Plugins.PipelineSteps;
using DataExchange.DynamicsRetail.Common.Plugins.Managers;

namespace DataExchange.DynamicsRetail.Common.Plugins.PipelineSteps
{
    public class MapImagesStepSettings : CommerceStepSettings
    {
        public MapImagesStepSettings()
        {
            // Created here so Manager is not null unless a caller assigns null later.
            Manager = new ImagesManager();
        }

        public string ProductImagesItemId { get; set; }

        public string CategoryImagesItemId { get; set; }

        public string GeneralImagesItemId { get; set; }

        public string DefaultImageId { get; set; }

        public ImagesManager Manager { get; set; }
    }
}
