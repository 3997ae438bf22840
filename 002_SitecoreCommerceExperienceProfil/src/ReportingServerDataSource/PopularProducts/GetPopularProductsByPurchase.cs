/*
 * Ranks the products a contact bought by how often they appear in order lines. ProcessReport
 * restricts the GetPageEvents pipeline to order-created events. ProcessPageEvent adds one entry
 * per order line, tagged with that line's product id. EndProcessPageEvents groups the entries by
 * product and writes one row per product, most frequent first. Each row takes the base page-event
 * columns from that product's latest event and adds the product id and its count.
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
    public class GetPopularProductsByPurchase : GetPageEvents
    {
        /// <summary>
        /// Fills during ProcessPageEvent and is read only in EndProcessPageEvents, so rows appear
        /// only after all events have been seen.
        /// </summary>
        private List<CommerceProductPageEventData> _pageEventDataList = new List<CommerceProductPageEventData>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<CommerceProductPageEventData> PageEventDataList
        {
            get => _pageEventDataList;
            set => _pageEventDataList = value;
        }

        public override void ProcessReport()
        {
            SetItemIds(new List<string> 
            {
                Constants.KnownPageEventIds.VisitorOrderCreated.ToString()
            });
            
            base.ProcessReport();
        }

        protected override void ProcessPageEvent(DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
        {
            var order = AnalyticsDataInitializerFactory.Create<OrderGoalAnalyticsData>();
            order.Deserialize(pageEvent.CustomValues);

            // Adds one entry per order line, so a product on two lines of the same order counts
            // twice. Quantities are not weighed.
            foreach (var orderLine in order.Order.Lines)
            {
                PageEventDataList.Add(new CommerceProductPageEventData(visitData, pageData, pageEvent, order, orderLine.Product.ProductId));
            }
        }

        protected override void EndProcessPageEvents(DataTable pageEventsTable)
        {
            // Grouping uses the default, case-sensitive string comparison. Groups are sorted by
            // entry count, highest first, and ties keep first-seen order because LINQ ordering is
            // stable.
            var groupedPageEvents = PageEventDataList.GroupBy(k => k.ProductId).OrderByDescending(g => g.Count());
            foreach (var pageEventData in groupedPageEvents)
            {
                // The most recent entry in each group supplies the visit, page and event for the
                // row's base columns.
                var commerceProductPageEventData = pageEventData.OrderByDescending(k => k.PageEventData.DateTime).First();
                var row = pageEventsTable.NewRow();
                // EventData carries the entry so BuildRow can read its product id. ProductCount is
                // the group's entry count.
                var parameters = new ReportColumnDictionary {EventData = commerceProductPageEventData, ProductCount = pageEventData.Count()};
                BuildRow(row, commerceProductPageEventData.VisitData, commerceProductPageEventData.PageData, commerceProductPageEventData.PageEventData, parameters);
                pageEventsTable.Rows.Add(row);
            }

            // The base step runs only after all product rows have been added.
            base.EndProcessPageEvents(pageEventsTable);
        }

        protected override void BuildTableSchema(DataTable pageEvents)
        {
            base.BuildTableSchema(pageEvents);
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductId, typeof(string));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductCount, typeof(int));
        }

        protected override void BuildRow(DataRow row, VisitData visitData, PageData pageData, PageEventData pageEvent, ReportColumnDictionary additionalParameters = null)
        {
            base.BuildRow(row, visitData, pageData, pageEvent, additionalParameters);
            // additionalParameters must be supplied, as EndProcessPageEvents does. ProductId is
            // written only when EventData holds a CommerceProductPageEventData.
            if (additionalParameters.EventData is CommerceProductPageEventData eventData)
            {
                row[ReportConstants.ReportServerColumns.ProductId] = eventData.ProductId;
            }

            row[ReportConstants.ReportServerColumns.ProductCount] = additionalParameters.ProductCount;
        }
    }
}
