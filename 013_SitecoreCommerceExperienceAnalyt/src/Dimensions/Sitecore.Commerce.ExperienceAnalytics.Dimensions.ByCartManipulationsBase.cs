/*
 * Turns one page event type in a visit into dimension rows, one per cart line key. GetData first
 * computes the common metrics. It then collects cart lines from every page event whose definition
 * id matches GetPageEventDefinitionId. It groups them by CartLineModel.GetKey and yields one row
 * per key, with Count set to the size of that group. Subclasses pick the event type, and each step
 * of the collection is virtual so it can be replaced.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;
  using Sitecore.Diagnostics;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public abstract class ByCartManipulationsBase : ConnectDimensionBase
  {
    protected ByCartManipulationsBase(Guid dimensionId)
      : base(dimensionId)
    {
    }

    public abstract Guid GetPageEventDefinitionId();

    /// <summary>
    /// Because this is an iterator, the asserts run when the result is first enumerated, not when
    /// GetData is called.
    /// </summary>
    public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
    {
      Assert.ArgumentNotNull(context, nameof(context));
      Assert.IsNotNull(context.Visit, "visit");

      var metrics = CalculateCommonMetrics(context);
      // When no common metrics are available, the visit yields no rows at all.
      if (metrics == null)
      {
        yield break;
      }

      var pageEventId = GetPageEventDefinitionId();
      var cartLines = GetProductIdList(context.Visit.Pages, pageEventId);
      // For example, two events with product P on item X and one event with product Q on item Y
      // give key X_P with Count 2 and key Y_Q with Count 1.
      foreach (var cartLineGroup in cartLines.GroupBy(p => p.GetKey()))
      {
        // Each row starts from the common metrics through Clone, and only Count is set per group.
        var cartLineManipulationMetrics = metrics.Clone();
        cartLineManipulationMetrics.Count = cartLineGroup.Count();

        yield return new DimensionData()
        {
          DimensionKey = cartLineGroup.Key,
          MetricsValue = cartLineManipulationMetrics
        };
      }
    }

    protected virtual List<CartLineModel> GetProductIdList(List<PageData> pageDataList, Guid pageEventId)
    {
      var cartLines = new List<CartLineModel>();
      foreach (var pageData in pageDataList)
      {
        // Pages with a null or empty event list are skipped.
        if (pageData.PageEvents != null && pageData.PageEvents.Any())
        {
          foreach (var pageEventData in pageData.PageEvents)
          {
            if (pageEventData.PageEventDefinitionId == pageEventId)
            {
              AddProductLinesToList(pageEventData, cartLines);
            }
          }
        }
      }

      return cartLines;
    }

    protected virtual void AddProductLinesToList(PageEventData pageEventData, List<CartLineModel> cartLineList)
    {
      this.GetCartLines(pageEventData).ForEach(p => cartLineList.Add(p));
    }

    protected virtual List<CartLineModel> GetCartLines(PageEventData pageEventData)
    {
      var analyticsData = new CartLinesAnalyticsData();
      // The cart lines and the cart come from the event's serialized custom values.
      analyticsData.Deserialize(pageEventData.CustomValues);
      var cartLineModels = new List<CartLineModel>();
      // Each line is paired with the event's cart so that CartLineModel can look up the Sitecore
      // product item id.
      analyticsData.CartLines.ForEach(l => cartLineModels.Add(new CartLineModel(l, analyticsData.Cart)));

      return cartLineModels;
    }
  }
}
