/*
 * Wraps order goal analytics data and copies out the order id, the offline flag and the order
 * total. The total becomes 0 when the order has none.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Models
{
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Diagnostics;

  public class OrderModel
  {
    public OrderModel(OrderGoalAnalyticsData analyticsData)
    {
      Assert.ArgumentNotNull(analyticsData, nameof(analyticsData));
      AnalyticsData = analyticsData;
      OrderId = analyticsData.Order.OrderID;

      // A missing Total makes the order count with a value of 0 in the order dimensions.
      if (analyticsData.Order.Total != null)
      {
        OrderTotal = analyticsData.Order.Total.Amount;
      }
      else
      {
        OrderTotal = 0.0M;
      }

      IsOfflineOrder = analyticsData.IsOfflineOrder;
    }

    public OrderGoalAnalyticsData AnalyticsData { get; set; }

    public string OrderId { get; set; }

    public decimal OrderTotal { get; set; }

    public bool? IsOfflineOrder { get; set; }
  }
}
