/*
 * Breaks each order down by payment method, reusing ByOrder's page scan and order extraction and
 * replacing only how an order becomes rows. Each payment entry with a non-blank method id becomes
 * a row keyed by that id, with Count 1. An order with no order data or no payments produces no
 * rows.
 */
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.ExperienceAnalytics.Models;
using Sitecore.Diagnostics;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    public class ByPaymentMethods : ByOrder
    {
        public ByPaymentMethods(System.Guid dimensionId)
            : base(dimensionId)
        {
        }

        /// <summary>
        /// Generates the dimension data.To generate the Payment dimension data.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="metrics">The metrics.</param>
        /// <param name="orderModel">The order model.</param>
        /// <returns>Returns the List of Dimension data.</returns>
        protected override List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
        {
            var dimensions = new List<DimensionData>();
            if (orderModel.AnalyticsData.Order != null && orderModel.AnalyticsData.Order.Payment != null && orderModel.AnalyticsData.Order.Payment.Any())
            {
                foreach (PaymentInfo item in orderModel.AnalyticsData.Order.Payment)
                {
                    // Entries without a method id are dropped instead of producing a row with a
                    // blank key.
                    if (string.IsNullOrWhiteSpace(item.PaymentMethodID))
                    {
                        continue;
                    }

                    var data = metrics.Clone();
                    // Only Count is set, so Value keeps whatever the cloned metrics hold. Two
                    // payments with the same method give two rows with the same key.
                    data.Count = 1;
                    DimensionData dimension = new DimensionData
                    {
                        DimensionKey = item.PaymentMethodID,
                        MetricsValue = data
                    };
                    dimensions.Add(dimension);
                }
            }

            return dimensions;
        }
    }
}
