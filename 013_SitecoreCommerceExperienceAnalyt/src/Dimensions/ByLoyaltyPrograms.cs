/*
 * Counts loyalty program joins in a visit, producing one analytics row per program.
 * CalculateCommonMetrics supplies the shared metrics, and a null result ends enumeration with no
 * rows. GetLoyaltyProgramAnalyticsDataList then deserializes every loyalty-program-joined page
 * event, and the events are grouped by ExternalId. Each row is keyed by that id, and its Count is
 * the number of join events for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Diagnostics;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Constants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    using Constants = Sitecore.Commerce.Constants;
    public class ByLoyaltyPrograms : ConnectDimensionBase
    {
        #region Properties

        private static readonly Guid LoyaltyProgramJoinedId = Constants.KnownPageEventIds.LoyaltyProgramJoined.ToGuid();

        #endregion

        #region Methods

        public ByLoyaltyPrograms(Guid dimensionId)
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

            var loyaltyProgramAnalyticsDataList = GetLoyaltyProgramAnalyticsDataList(context.Visit.Pages);

            // Example: join events with ExternalId A, A and B give row A with Count 2 and row B
            // with Count 1; a visit with no such events yields nothing.
            foreach (var group in loyaltyProgramAnalyticsDataList.GroupBy(p => p.ExternalId))
            {
                var data = metrics.Clone();
                data.Count = group.Count();

                yield return new DimensionData
                {
                    DimensionKey = group.Key,
                    MetricsValue = data
                };
            }
        }

        protected virtual List<LoyaltyProgramJoinedGoalAnalyticsData> GetLoyaltyProgramAnalyticsDataList(List<PageData> pageDataList)
        {
            var result = new List<LoyaltyProgramJoinedGoalAnalyticsData>();

            foreach (var page in pageDataList)
            {
                // Pages with a null or empty event list contribute nothing.
                if (page.PageEvents == null || !page.PageEvents.Any())
                {
                    continue;
                }

                foreach (var pageEvent in page.PageEvents)
                {
                    if (pageEvent.PageEventDefinitionId != LoyaltyProgramJoinedId)
                    {
                        continue;
                    }

                    var analyticsData = new LoyaltyProgramJoinedGoalAnalyticsData();
                    // Each event's custom values are deserialized into a new object, and every
                    // matching event is added, repeats included.
                    analyticsData.Deserialize(pageEvent.CustomValues);
                    result.Add(analyticsData);
                }
            }

            return result;
        }

        #endregion
    }
}
