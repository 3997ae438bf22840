/*
 * Breaks each order down by purchased product, reusing ByOrder's page scan and order extraction
 * and replacing only how an order becomes rows. Every cart line of an order becomes a row. Its
 * Count is the line quantity, and its key joins the Sitecore item id and the product id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.ExperienceAnalytics.Models;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
using Constants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ByProduct")]
    public class ByProductPurchased : ByOrder
    {
        public ByProductPurchased(System.Guid dimensionId)
            : base(dimensionId)
        {
        }

        /// <summary>
        /// Generates the dimension data.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="metrics">The metrics.</param>
        /// <param name="orderModel">The order model.</param>
        /// <returns>List containing the dimension data.</returns>
        protected override List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
        {
            var dimensions = new List<DimensionData>();
            if (orderModel.AnalyticsData.Order != null && orderModel.AnalyticsData.Order.Lines != null && orderModel.AnalyticsData.Order.Lines.Any())
            {
                // Lines are not merged, so the same product on two lines yields two rows with the
                // same key.
                foreach (CartLine cartLine in orderModel.AnalyticsData.Order.Lines)
                {
                    var data = metrics.Clone();
                    // Quantity is cast to int, so a line of 3 units gives Count 3 under that
                    // product's key.
                    data.Count = (int)cartLine.Quantity;
                    DimensionData dimension = new DimensionData
                    {
                        DimensionKey = this.GetKey(orderModel, cartLine.Product),
                        MetricsValue = data
                    };
                    dimensions.Add(dimension);
                }
            }

            return dimensions;
        }

        /// <summary>
        /// Overload that takes the product; it does not replace ByOrder's GetKey(OrderModel), which
        /// this class's rows do not call.
        /// </summary>
        protected virtual string GetKey(OrderModel orderModel, CartProduct product)
        {
            // Example: a product with no item id and ProductId P100 gives the key _P100, so the
            // separator is present even when the item id is missing.
            string key = string.Format(CultureInfo.InvariantCulture,
                "{0}_{1}",
                !ID.IsNullOrEmpty(product.SitecoreProductItemId) ? product.SitecoreProductItemId.ToString() : string.Empty,
                product.ProductId);

            return key;
        }
    }
}
