/*
 * Counts search terms only for visits that placed an order, building on BySearchTerms. CanProceed
 * adds an order check once the base check passes. GetDimensionData turns the collected searches
 * into one row per distinct term.
 */
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
using Constants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    using Constants = Sitecore.Commerce.Constants;
    public class BySearchTermPurchases : BySearchTerms
    {
        #region Properties

        /// <summary>
        /// The same order-created event that ByOrder looks for, held here for HasOrders.
        /// </summary>
        private static readonly System.Guid VisitorOrderCreatedPageEventId = Constants.KnownPageEventIds.VisitorOrderCreated.ToGuid();

        #endregion

        #region Methods

        public BySearchTermPurchases(System.Guid dimensionId)
            : base(dimensionId)
        {
        }

        public override bool CanProceed(IVisitAggregationContext context, List<SearchAnalyticsData> searchTermlist)
        {
           // The order scan runs only when the base check passes, so visits rejected there are
           // never scanned.
           var result = base.CanProceed(context, searchTermlist);

            if (result)
            {
                result = this.HasOrders(context);
            }

            return result;
        }

        public override List<DimensionData> GetDimensionData(List<SearchAnalyticsData> searchTermList, SegmentMetricsValue metrics)
        {
            var dimensions = new List<DimensionData>();

            foreach (var group in searchTermList.GroupBy(s => s.SearchTerm))
            {
                var data = metrics.Clone();
                // Count is 1 however often the term was searched: searches shoes, shoes, hat give
                // a shoes row and a hat row, each with Count 1.
                data.Count = 1;
                var dimension = new DimensionData
                {
                    DimensionKey = group.Key,
                    MetricsValue = data
                };
                dimensions.Add(dimension);
            }

            return dimensions;
        }

        protected virtual bool HasOrders(IVisitAggregationContext context)
        {
            // Returns true at the first order-created event on any page, so one order is enough
            // and further pages are not scanned.
            foreach (var page in context.Visit.Pages)
            {
                if (page.PageEvents == null || !page.PageEvents.Any())
                {
                    continue;
                }

                foreach (var pageEvent in page.PageEvents)
                {
                    if (pageEvent.PageEventDefinitionId == VisitorOrderCreatedPageEventId)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
