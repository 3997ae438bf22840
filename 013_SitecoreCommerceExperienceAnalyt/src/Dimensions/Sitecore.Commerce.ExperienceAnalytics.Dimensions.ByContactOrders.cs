/*
 * Works like the customer orders dimension but keys each order by the order's user id. Orders
 * whose user id is blank produce no row.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  
  public class ByContactOrders : ByCustomerOrders
  {
    public ByContactOrders(Guid dimensionId)
      : base(dimensionId)
    {
    }

    protected override string GetKey(OrderModel orderModel) => orderModel.AnalyticsData.Order.UserId;
  }
}
