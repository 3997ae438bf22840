/*
 * Produces one dimension row per order, keyed by GetKey, which returns the customer id here. The
 * row has Count 1, and its Value is the order total converted by ConvertCurrency and truncated to
 * int. Subclasses override GetKey to group orders by another id.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using System.Collections.Generic;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public class ByCustomerOrders : ByOrder
  {
    public ByCustomerOrders(Guid dimensionId)
      : base(dimensionId)
    {
    }

    protected override List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
    {
      var result = new List<DimensionData>();

      // Order data without an Order object yields an empty list.
      if (orderModel.AnalyticsData.Order != null)
      {
        var customerOrderMetrics = metrics.Clone();
        customerOrderMetrics.Count = 1;
        var currencyCode = orderModel.AnalyticsData.Total != null ? orderModel.AnalyticsData.Total.CurrencyCode : string.Empty;
        // A missing Total passes an empty currency code, and the cast drops any fraction, so
        // 250.75 becomes 250.
        customerOrderMetrics.Value = (int)ConvertCurrency(orderModel.AnalyticsData.Order.OrderDate, orderModel.OrderTotal, currencyCode);

        string key = GetKey(orderModel);
        // A null or whitespace key drops the row, though the currency conversion has already run.
        if (!string.IsNullOrWhiteSpace(key))
        {
          DimensionData data = new DimensionData()
          {
            DimensionKey = key,
            MetricsValue = customerOrderMetrics
          };

          result.Add(data);
        }
      }

      return result;
    }

    protected override string GetKey(OrderModel orderModel) => orderModel.AnalyticsData.Order.CustomerId;
  }
}
