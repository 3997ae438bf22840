/*
 * Turns a visit's facet-applied page events into analytics rows, one per distinct facet name.
 * GetData gets the shared metrics from CalculateCommonMetrics and stops with no rows when that is
 * null. Otherwise GetFacets collects the applied facets from every page's events, and each
 * distinct facet becomes a row whose Count is how often it appeared. Because GetData is an
 * iterator, its argument checks run only once enumeration begins.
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
    public class ByFacetsApplied : ConnectDimensionBase
    {
        #region Properties

        /// <summary>
        /// Resolved once for the type; GetFacets compares each page event's definition id against
        /// it.
        /// </summary>
        private static readonly Guid FacetsAppliedPageEventId = Constants.KnownPageEventIds.FacetsApplied.ToGuid();

        #endregion

        #region Methods

        public ByFacetsApplied(Guid dimensionId)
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

            var facets = GetFacets(context.Visit.Pages);
            // Grouping on the name itself counts repeats: facets Color, Size, Color give a Color
            // row with Count 2 and a Size row with Count 1.
            foreach (var group in facets.GroupBy(f => f))
            {
                // Each row sets Count on its own Clone result rather than on the shared metrics
                // object.
                var data = metrics.Clone();
                data.Count = group.Count();

                yield return new DimensionData
                {
                    DimensionKey = group.Key,
                    MetricsValue = data
                };
            }
        }

        protected virtual List<string> GetFacets(List<PageData> pageDataList)
        {
            var facets = new List<string>();

            foreach (var page in pageDataList)
            {
                if (page.PageEvents == null || !page.PageEvents.Any())
                {
                    continue;
                }

                foreach (var pageEvent in page.PageEvents)
                {
                    if (pageEvent.PageEventDefinitionId != FacetsAppliedPageEventId)
                    {
                        continue;
                    }

                    var analyticsData = new FacetAppliedAnalyticsData();
                    analyticsData.Deserialize(pageEvent.CustomValues);

                    // Events whose deserialized data is not marked as applied add nothing, so only
                    // applied facets are counted.
                    if (analyticsData.IsApplied)
                    {
                        facets.Add(analyticsData.Facet);
                    }
                }
            }

            return facets;
        }

        #endregion
    }
}
