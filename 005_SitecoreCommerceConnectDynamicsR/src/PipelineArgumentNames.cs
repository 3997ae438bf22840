/*
 * Key strings for pipeline arguments. CustomerId equals KnowPropertyNames.CustomerId, so both
 * constants name one key.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the PipelineArgumentNames.</summary>
  public static class PipelineArgumentNames
  {
    public const string UserId = "UserId";
    public const string UserName = "UserName";
    public const string CustomerId = "CustomerId";
    public const string ShopName = "ShopName";
    public const string ResponseErrors = "ResponseErrors";
    public const string Products = "Products";
  }
}
