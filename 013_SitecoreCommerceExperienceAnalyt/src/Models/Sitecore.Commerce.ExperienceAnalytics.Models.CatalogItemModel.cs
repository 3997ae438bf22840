/*
 * Pairs a page item Guid with a catalog key. GetKey gives guid_key, which CatalogItemTransformer
 * splits at the first underscore.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Models
{
  using System;
  using System.Globalization;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;

  public class CatalogItemModel
  {
    public CatalogItemModel(Guid itemId, string catalogItemKey)
    {
      ItemId = itemId;
      CatalogItemKey = catalogItemKey;
    }

    public Guid ItemId { get; set; }

    public string CatalogItemKey { get; set; }

    public string GetKey() => string.Format(CultureInfo.InvariantCulture, "{0}_{1}", ItemId.ToStringValue(), CatalogItemKey);
  }
}
