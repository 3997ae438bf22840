/*
 * Sums a visit's loyalty card purchase events into a single analytics row keyed
 * LoyaltyCardPurchase. GetData first takes the shared metrics from CalculateCommonMetrics.
 * GetLoyaltyCardPurchases then deserializes every loyalty-card-purchase page event on every page.
 * If the metrics are null or no such event exists, nothing is yielded. Each amount is converted
 * using the order date and currency code when the order has one, and is used as it is otherwise.
 * Value receives the whole-number total and Count the number of events.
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
    using Sitecore.Diagnostics;
    using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
    using Constants = Sitecore.Commerce.Constants;

    public class ByLoyaltyCardPurchases : ConnectDimensionBase
    {
        private static readonly Guid LoyaltyCardPurchasePageEventId = Constants.KnownPageEventIds.LoyaltyCardPurchase.ToGuid();

        public ByLoyaltyCardPurchases(Guid dimensionId)
            : base(dimensionId)
        {
        }

        public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
        {
            Assert.ArgumentNotNull(context, "context");
            Assert.IsNotNull(context.Visit, "visit");

            var aggregationModel = CalculateCommonMetrics(context, 0);
            if (aggregationModel == null)
            {
                yield break;
            }

            var loyaltyCardPurchaseList = this.GetLoyaltyCardPurchases(context.Visit.Pages);

            // An empty purchase list ends enumeration, so visits without loyalty card purchases
            // add no row rather than a zero row.
            if (!loyaltyCardPurchaseList.Any())
            {
                yield break;
            }

            decimal dAmount = 0.0M;
            var nCount = 0;

            if (loyaltyCardPurchaseList.Any())
            {
                foreach (var orderPaymentPageData in loyaltyCardPurchaseList)
                {
                    // A null Order leads to an empty code, and the raw LoyaltyCardAmount is then
                    // used without conversion.
                    string currencyCode = orderPaymentPageData.Order != null ? orderPaymentPageData.Order.CurrencyCode : string.Empty;

                    decimal convertedValue = 0;
                    if (string.IsNullOrWhiteSpace(currencyCode))
                    {
                        convertedValue = orderPaymentPageData.LoyaltyCardAmount;
                    }
                    else
                    {
                        // The converted amount is cast to int before it is added; for example,
                        // three purchases give Count 3 and Value the sum of their three added
                        // amounts.
                        convertedValue = (int)this.ConvertCurrency(orderPaymentPageData.Order.OrderDate, orderPaymentPageData.LoyaltyCardAmount, currencyCode);
                    }

                    dAmount += convertedValue;
                    ++nCount;
                }
            }

            var data = aggregationModel.Clone();
            // The decimal total is cast to int when it is stored in Value.
            data.Value = (int)dAmount;
            data.Count = nCount;

            yield return new DimensionData
            {
                DimensionKey = "LoyaltyCardPurchase",
                MetricsValue = data
            };
        }

        protected virtual List<LoyaltyCardPurchaseAnalyticsData> GetLoyaltyCardPurchases(List<PageData> pageDataList)
        {
            var loyaltyCardPurchases = new List<LoyaltyCardPurchaseAnalyticsData>();

            foreach (var page in pageDataList)
            {
                if (page.PageEvents == null || !page.PageEvents.Any())
                {
                    continue;
                }

                foreach (var pageEvent in page.PageEvents)
                {
                    if (pageEvent.PageEventDefinitionId != LoyaltyCardPurchasePageEventId)
                    {
                        continue;
                    }

                    var analyticsData = new LoyaltyCardPurchaseAnalyticsData();
                    analyticsData.Deserialize(pageEvent.CustomValues);
                    // Repeated events are all kept, and each adds to both the total and Count.
                    loyaltyCardPurchases.Add(analyticsData);
                }
            }

            return loyaltyCardPurchases;
        }
    }
}
