/*
 * Field-name constants for the image-mapping step: the roots for product, category and general
 * images, and a default image.
 */
using DataExchange.Commerce.Models.PipelineSteps;

namespace DataExchange.DynamicsRetail.Common.Models.PipelineSteps
{
  public class MapImagesStepItemModel : CommerceStepItemModel
  {
    //SitecoreItem Fields
    public const string ProductImages = "ProductImages";
    public const string CategoryImages = "CategoryImages";
    public const string GeneralImages = "GeneralImages";
    public const string DefaultImage = "DefaultImage";
  }
}
