namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  #endregion

  /// <summary>
  /// Represents by shipping methods dimension class.
  /// </summary>
  public class ByShippingMethods : ByOrder
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the ByShippingMethods class; that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public ByShippingMethods(Guid dimensionId) : base(dimensionId)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the dimension data list.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="metrics">The metrics.</param>
    /// <param name="orderModel">The order model.</param>
    /// <returns>The list of <see cref="DimensionData"/> objects.</returns>
    protected override List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
    {
      // Only the shipping entries of the order are read; an order with none yields an empty list.
      var dimensionDataList = new List<DimensionData>();
      // Each link in the chain is checked because any of them may be null for an order without
      // shipping data.
      if (orderModel.AnalyticsData.Order != null && orderModel.AnalyticsData.Order.Shipping != null && orderModel.AnalyticsData.Order.Shipping.Any())
      {
        foreach (var shippingInfo in orderModel.AnalyticsData.Order.Shipping)
        {
          // Entries with a blank method id are skipped so no row is keyed on an empty value.
          if (!string.IsNullOrWhiteSpace(shippingInfo.ShippingMethodID))
          {
            SegmentMetricsValue metricsValue = metrics.Clone();
            // Each shipping entry counts once, so an order with two entries for the same method
            // gives two rows with Count 1.
            metricsValue.Count = 1;

            DimensionData dimensionData = new DimensionData
            {
              DimensionKey = shippingInfo.ShippingMethodID,
              MetricsValue = metricsValue
            };

            dimensionDataList.Add(dimensionData);
          }
        }
      }

      return dimensionDataList;          
    }

    #endregion
  }
}
