/*
 * Ranks the products a contact viewed by the number of product-detail-page events recorded for
 * each. ProcessReport restricts the GetPageEvents pipeline to that event id. ProcessPageEvent
 * stores each event with its deserialized view data. EndProcessPageEvents groups the stored events
 * by product id and writes one row per product, most viewed first. Each row carries the base
 * page-event columns of the product's latest view plus a view count.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.VisitEvents;
using Sitecore.Commerce.OutcomeData;
#endregion

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.PopularProducts
{
    public class GetPopularProductsByViews : GetPageEvents
    {
        /// <summary>
        /// Fills during ProcessPageEvent and is consumed only in EndProcessPageEvents.
        /// </summary>
        private List<CommercePageEventData> _pageEventDataList = new List<CommercePageEventData>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<CommercePageEventData> PageEventDataList
        {
            get => _pageEventDataList;
            set => _pageEventDataList = value;
        }

        public override void ProcessReport()
        {
            SetItemIds(new List<string>
            {
                Constants.KnownPageEventIds.VisitedProductDetailPage.ToString()
            });

            base.ProcessReport();
        }
        
        protected override void ProcessPageEvent(DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
        {
            // Every entry gets this analytics type, which is what lets the cast in
            // EndProcessPageEvents succeed.
            var analyticsData = AnalyticsDataInitializerFactory.Create<VisitedProductDetailsPageAnalyticsData>();

            analyticsData.Deserialize(pageEvent.CustomValues);
            PageEventDataList.Add(new CommercePageEventData(visitData, pageData, pageEvent, analyticsData));
        }

        protected override void EndProcessPageEvents(DataTable pageEventsTable)
        {
            // Groups by product id with default string comparison and orders by count, highest
            // first. Example: views of P1, P2 and P1 give P1 with 2, then P2 with 1.
            var groupedPageEvents = PageEventDataList.GroupBy(k => ((VisitedProductDetailsPageAnalyticsData) k.AnalyticsData).ProductId).OrderByDescending(g => g.Count());
            foreach (var pageEventData in groupedPageEvents)
            {
                // The latest view of each product supplies the row's base columns.
                var commercePageEventData = pageEventData.OrderByDescending(k => k.PageEventData.DateTime).First();
                var row = pageEventsTable.NewRow();
                // Only the count is passed here. EventData is not set, so base.BuildRow receives
                // parameters without event data.
                var parameters = new ReportColumnDictionary {ProductCount = pageEventData.Count()};
                BuildRow(row, commercePageEventData.VisitData, commercePageEventData.PageData, commercePageEventData.PageEventData, parameters);
                pageEventsTable.Rows.Add(row);
            }

            // The base step runs after all product rows have been added.
            base.EndProcessPageEvents(pageEventsTable);
        }

        protected override void BuildTableSchema(DataTable pageEvents)
        {
            base.BuildTableSchema(pageEvents);
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductCount, typeof(int));
        }

        protected override void BuildRow(DataRow row, VisitData visitData, PageData pageData, PageEventData pageEvent, ReportColumnDictionary additionalParameters = null)
        {
            base.BuildRow(row, visitData, pageData, pageEvent, additionalParameters);
            // This relies on additionalParameters being non-null, which holds for every call made
            // from EndProcessPageEvents.
            row[ReportConstants.ReportServerColumns.ProductCount] = additionalParameters.ProductCount;
        }
    }
}
