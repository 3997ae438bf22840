/*
 * Reports orders placed during a visit, one analytics row per order by default, and serves as the
 * base for dimensions that break orders down further. GetData walks the visit's pages in order,
 * and GetOrderModels turns each order-created page event into an OrderModel.
 * GenerateDimensionData, which subclasses override, maps each order to zero or more rows, and
 * GetData yields them as they are produced. The default row is keyed by order id. It holds the
 * converted order total as Value, the total product quantity as Visits and 1 as Count.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sitecore.Analytics.Aggregation.Data.Model;
    using Sitecore.Analytics.Model;
    using Sitecore.Commerce.AnalyticsData;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.ExperienceAnalytics.Models;
    using Sitecore.Diagnostics;
    using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
    using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
    using Constants = Sitecore.Commerce.Constants;

    public class ByOrder : ConnectDimensionBase
    {
        private static readonly Guid VisitorOrderCreatedPageEventId = Constants.KnownPageEventIds.VisitorOrderCreated.ToGuid();

        public ByOrder(Guid dimensionId)
            : base(dimensionId)
        {
        }

        public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
        {
            Assert.ArgumentNotNull(context, "context");
            Assert.IsNotNull(context.Visit, "visit");

            var metrics = CalculateCommonMetrics(context, 0);
            if (metrics == null)
            {
                yield break;
            }

            // A null page list ends enumeration without rows instead of failing in the loop below.
            if (context.Visit.Pages == null)
            {
                yield break;
            }

            foreach (var page in context.Visit.Pages)
            {
                var orderModels = this.GetOrderModels(page);
                foreach (var orderModel in orderModels)
                {
                    var result = this.GenerateDimensionData(context, metrics, orderModel);

                    foreach (var dimensionData in result)
                    {
                        yield return dimensionData;
                    }
                }
            }
        }

        protected virtual List<DimensionData> GenerateDimensionData(IVisitAggregationContext context, SegmentMetricsValue metrics, OrderModel orderModel)
        {
            var data = metrics.Clone();
            // Without a Total the currency code is empty, and it is passed to ConvertCurrency in
            // that form.
            string currencyCode = orderModel.AnalyticsData.Total != null ? orderModel.AnalyticsData.Total.CurrencyCode : string.Empty;

            data.Value = (int)this.ConvertCurrency(orderModel.AnalyticsData.Order.OrderDate, orderModel.OrderTotal, currencyCode);
            // Visits here carries the order's total product quantity, not a visit count.
            data.Visits = GetProductCount(orderModel);
            data.Count = 1;

            var dimension = new DimensionData
            {
                DimensionKey = this.GetKey(orderModel),
                MetricsValue = data
            };

            return new List<DimensionData> { dimension };
        }

        /// <summary>
        /// Returns an empty list rather than null for pages without events, so callers can iterate
        /// the result directly; one page can yield several orders.
        /// </summary>
        protected virtual List<OrderModel> GetOrderModels(PageData pageData)
        {
            var orderModels = new List<OrderModel>();
            if (pageData.PageEvents == null || !pageData.PageEvents.Any())
            {
                return orderModels;
            }

            foreach (var pageEvent in pageData.PageEvents)
            {
                if (pageEvent.PageEventDefinitionId == VisitorOrderCreatedPageEventId)
                {
                    var analyticsData = new OrderGoalAnalyticsData();
                    analyticsData.Deserialize(pageEvent.CustomValues);
                    orderModels.Add(new OrderModel(analyticsData));
                }
            }

            return orderModels;
        }

        protected virtual string GetKey(OrderModel orderModel)
        {
            return orderModel.OrderId;
        }

        protected virtual int GetProductCount(OrderModel orderModel)
        {
            int productCount = 0;
            // A missing order or line list counts as zero products.
            if (orderModel.AnalyticsData.Order != null && orderModel.AnalyticsData.Order.Lines != null)
            {
                foreach (var line in orderModel.AnalyticsData.Order.Lines)
                {
                    // Each quantity is cast to int before summing; lines with quantities 2 and 3
                    // give 5.
                    productCount += (int)line.Quantity;
                }
            }

            return productCount;
        }
    }
}
