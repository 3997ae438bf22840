/*
 * Produces dimension rows for a single order placed during a visit that arrived through a
 * campaign. Each row is keyed by the campaign id and uses the order total, converted by
 * ConvertCurrency, as its value. Its count is one. Visits without a campaign give no row.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using System.Collections.Generic;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public class ByCampaignForOrdersPlaced : ByOrder
  {
    public ByCampaignForOrdersPlaced(Guid dimensionId)
      : base(dimensionId)
    {
    }

    protected override List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
    {
      var result = new List<DimensionData>();

      // A visit with no campaign id, or with the empty Guid as its id, returns the empty list.
      if (context.Visit.CampaignId.HasValue)
      {
        if (!context.Visit.CampaignId.Value.Equals(Guid.Empty))
        {
          var campaignOrderMetrics = metrics.Clone();

          // A missing Total passes an empty currency code to the conversion.
          var currencyCode = orderModel.AnalyticsData.Total != null ? orderModel.AnalyticsData.Total.CurrencyCode : string.Empty;
          // The cast truncates the converted amount toward zero, so 19.99 is stored as 19.
          campaignOrderMetrics.Value = (int)ConvertCurrency(orderModel.AnalyticsData.Order.OrderDate, orderModel.OrderTotal, currencyCode);
          campaignOrderMetrics.Count = 1;

          DimensionData data = new DimensionData()
          {
            DimensionKey = context.Visit.CampaignId.Value.ToStringValue(),
            MetricsValue = campaignOrderMetrics
          };

          result.Add(data);
        }
      }

      return result;
    }
  }
}
