/*
 * Counts visits to catalog pages for one page event type, keyed by catalog item. GetData computes
 * the common metrics and gathers a CatalogItemModel from each matching page event through the
 * abstract GetCatalogItemModel. It groups the models by GetKey and yields one row per key. That
 * row's Pageviews is set to the number of events in the group. Subclasses supply both the event id
 * and the way an event becomes a model.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.Diagnostics;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public abstract class ByCatalogItemVisitedBase : ConnectDimensionBase
  {
    protected ByCatalogItemVisitedBase(Guid dimensionId)
      : base(dimensionId)
    {
    }

    public abstract Guid GetPageEventDefinitionId();

    public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
    {
      Assert.ArgumentNotNull(context, nameof(context));
      Assert.IsNotNull(context.Visit, "visit");

      var metrics = CalculateCommonMetrics(context);
      // With no common metrics, the visit contributes no rows.
      if (metrics == null)
      {
        yield break;
      }

      var pageEventId = GetPageEventDefinitionId();
      var catalogItemModels = GetCatalogItemModels(context.Visit.Pages, pageEventId);
      // Keys take the form pageItemGuid_catalogKey, so three events on the same category page give
      // one row with Pageviews 3.
      foreach (var catalogItemModelGroup in catalogItemModels.GroupBy(p => p.GetKey()))
      {
        var categoryVisitedMetrics = metrics.Clone();
        categoryVisitedMetrics.Pageviews = catalogItemModelGroup.Count();

        yield return new DimensionData()
        {
          DimensionKey = catalogItemModelGroup.Key,
          MetricsValue = categoryVisitedMetrics
        };
      }
    }

    public abstract CatalogItemModel GetCatalogItemModel(PageEventData pageEventData);

    protected virtual List<CatalogItemModel> GetCatalogItemModels(List<PageData> pageDataList, Guid pageEventId)
    {
      var catalogItemModels = new List<CatalogItemModel>();
      foreach (var pageData in pageDataList)
      {
        // Pages whose event list is null or empty add nothing.
        if (pageData.PageEvents != null && pageData.PageEvents.Any())
        {
          foreach (var pageEventData in pageData.PageEvents)
          {
            if (pageEventData.PageEventDefinitionId == pageEventId)
            {
              // Each matching event adds one model, even when the same page repeats it.
              catalogItemModels.Add(GetCatalogItemModel(pageEventData));
            }
          }
        }
      }

      return catalogItemModels;
    }
  }
}
