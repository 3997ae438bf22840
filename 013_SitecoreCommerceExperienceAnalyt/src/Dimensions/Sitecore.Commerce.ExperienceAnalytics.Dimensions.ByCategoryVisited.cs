/*
 * Counts category page visits by turning each VisitedCategoryPage event into a catalog model. The
 * model's key joins the page item id with the category id.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using Sitecore.Commerce;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;

  public class ByCategoryVisited : ByCatalogItemVisitedBase
  {
    public ByCategoryVisited(Guid dimensionId)
      : base(dimensionId)
    {
    }

    public override Guid GetPageEventDefinitionId() => Constants.KnownPageEventIds.VisitedCategoryPage.ToGuid();

    public override CatalogItemModel GetCatalogItemModel(PageEventData pageEventData)
    {
      var analyticsData = new VisitedCategoryPageAnalyticsData();
      analyticsData.Deserialize(pageEventData.CustomValues);

      // The category id is read from the event's custom values, and the item id comes from the
      // page event itself.
      return new CatalogItemModel(pageEventData.ItemId, analyticsData.CategoryId);
    }
  }
}
