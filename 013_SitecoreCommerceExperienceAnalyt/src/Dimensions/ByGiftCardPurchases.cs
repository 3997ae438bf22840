/*
 * Totals a visit's gift card purchase events into a single analytics row keyed GiftCardPurchase.
 * GetData takes the shared metrics from CalculateCommonMetrics. GetGiftCardPurchases then collects
 * the deserialized data of every matching page event. If either step yields nothing, no row is
 * produced. Each purchase amount is converted by order date and currency when its order carries a
 * currency code, and is taken as it is otherwise. The row holds the summed amount as Value and the
 * number of purchases as Count.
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

    public class ByGiftCardPurchases : ConnectDimensionBase
    {
        private static readonly Guid GiftCardPurchasePageEventId = Constants.KnownPageEventIds.GiftCardPurchase.ToGuid();

        public ByGiftCardPurchases(Guid dimensionId)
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

            var giftCardPurchaseList = this.GetGiftCardPurchases(context.Visit.Pages);

            // A visit without gift card purchase events produces no row at all, rather than a row
            // with zero values.
            if (!giftCardPurchaseList.Any())
            {
                yield break;
            }

            decimal dAmount = 0.0M;
            var nCount = 0;
            if (giftCardPurchaseList.Any())
            {
                foreach (var orderPaymentPageData in giftCardPurchaseList)
                {
                    // A purchase with no order gets an empty code, which sends it to the
                    // unconverted branch below.
                    string currencyCode = orderPaymentPageData.Order != null ? orderPaymentPageData.Order.CurrencyCode : string.Empty;

                    decimal convertedValue = 0;
                    if (string.IsNullOrWhiteSpace(currencyCode))
                    {
                        convertedValue = orderPaymentPageData.GiftCardAmount;
                    }
                    else
                    {
                        // Example: one purchase without an order and amount 10 adds 10 directly,
                        // while a purchase whose order has a currency code adds its
                        // ConvertCurrency result cast to int.
                        convertedValue = (int)this.ConvertCurrency(orderPaymentPageData.Order.OrderDate, orderPaymentPageData.GiftCardAmount, currencyCode);
                    }

                    dAmount += convertedValue;
                    ++nCount;
                }
            }

            var data = aggregationModel.Clone();
            // The sum is stored as a whole number in Value, and Count is the number of purchase
            // events, so two events for the same order count twice.
            data.Value = (int)dAmount;
            data.Count = nCount;

            yield return new DimensionData
            {
                DimensionKey = "GiftCardPurchase",
                MetricsValue = data
            };
        }

        protected virtual List<GiftCardPurchaseAnalyticsData> GetGiftCardPurchases(List<PageData> pageDataList)
        {
            var giftCardPurchases = new List<GiftCardPurchaseAnalyticsData>();

            foreach (var page in pageDataList)
            {
                if (page.PageEvents == null || !page.PageEvents.Any())
                {
                    continue;
                }

                foreach (var pageEvent in page.PageEvents)
                {
                    if (pageEvent.PageEventDefinitionId != GiftCardPurchasePageEventId)
                    {
                        continue;
                    }

                    var analyticsData = new GiftCardPurchaseAnalyticsData();
                    analyticsData.Deserialize(pageEvent.CustomValues);
                    // Every matching event is kept, including repeats, so each one adds to the
                    // total separately.
                    giftCardPurchases.Add(analyticsData);
                }
            }

            return giftCardPurchases;
        }
    }
}
