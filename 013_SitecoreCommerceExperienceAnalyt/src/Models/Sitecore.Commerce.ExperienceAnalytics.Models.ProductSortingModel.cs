/*
 * Holds a sort key and direction. GetKey produces trimmedKey_direction, such as Price_1, which
 * SortOptionsTransformer later splits at its last underscore.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Models
{
  using System.Globalization;
  using Sitecore.Commerce.AnalyticsData;

  public class ProductSortingModel
  {
    public ProductSortingModel(ProductSortingAnalyticsData data)
    {
      SortKey = data.SortKey;
      SortDirection = data.SortDirection;
    }

    public string SortKey { get; set; }

    public int SortDirection { get; set; }

    public virtual string GetKey() => string.Format(CultureInfo.InvariantCulture, "{0}_{1}", SortKey.Trim(), SortDirection);
  }
}
