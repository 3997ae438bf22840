/*
 * Rolls a contact's order-created page events into one summary row: the number of orders, the
 * total product quantity, the distinct product ids, the first and last order dates, a JSON list of
 * order totals and an average time figure. ProcessReport limits the GetPageEvents pipeline to the
 * order-created event id, and the base calls ProcessPageEvent once for each matching event. Each
 * call deserializes the event's order data, updates the counters and lists on this instance, and
 * records the event. EndProcessPageEvents then writes a single row through BuildRow. The counters
 * are zeroed only in the constructor, so they accumulate across every ProcessReport call on the
 * same instance.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.VisitEvents;
using Sitecore.Commerce.OutcomeData;
#endregion

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Metrics
{
    public class GetOrderMetrics : GetPageEvents
    {
        /// <summary>
        /// Holds one entry per processed event, including events without an order. Its count is the
        /// frequency divisor and decides whether a row is written.
        /// </summary>
        private readonly List<CommercePageEventData> _pageEventDataList = new List<CommercePageEventData>();

        /// <summary>
        /// Product ids are compared case-insensitively, and the first spelling seen is kept.
        /// </summary>
        private readonly List<string> _uniqueProductIdList = new List<string>();

        private readonly List<ExperienceProfile.Common.Models.AmountData> _orderTotalAmountList = new List<ExperienceProfile.Common.Models.AmountData>();

        public GetOrderMetrics()
        {
            TotalNumberOfOrders = 0;
            TotalNumberOfProducts = 0;
        }

        public int TotalNumberOfOrders { get; set; }
        public uint TotalNumberOfProducts { get; set; }
        public DateTime? DateOfFirstOrder { get; set; }
        public DateTime? DateOfLastOrder { get; set; }
        /// <summary>
        /// These three hold the visit, page and event of the latest order seen. They are passed to
        /// BuildRow, which in this class does not read them.
        /// </summary>
        public VisitData VisitData { get; set; }
        public PageData PageData { get; set; }
        public PageEventData PageEventData { get; set; }

        public List<CommercePageEventData> PageEventDataList => _pageEventDataList;

        public List<string> UniqueProductIds => _uniqueProductIdList;

        public List<ExperienceProfile.Common.Models.AmountData> OrderTotalAmountList => _orderTotalAmountList;

        public override void ProcessReport()
        {
            // The event id list is supplied before base.ProcessReport runs, so the base only
            // delivers order-created events to ProcessPageEvent.
            SetItemIds(new List<string>
            {
                Constants.KnownPageEventIds.VisitorOrderCreated.ToString()
            });

            base.ProcessReport();
        }

        protected override void ProcessPageEvent(DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
        {
            // Deserializes the event's custom values into order data. When no order results, the
            // event only goes into PageEventDataList.
            var analyticsData = AnalyticsDataInitializerFactory.Create<OrderGoalAnalyticsData>();

            analyticsData.Deserialize(pageEvent.CustomValues);
            if (analyticsData.Order != null)
            {
                TotalNumberOfOrders += 1;
                if (analyticsData.Total != null)
                {
                    // The amount recorded is analyticsData.Total, the value checked for null above.
                    OrderTotalAmountList.Add(new ExperienceProfile.Common.Models.AmountData(analyticsData.Total, pageEvent.DateTime));
                }

                foreach (var orderLine in analyticsData.Order.Lines)
                {
                    if (orderLine.Product != null)
                    {
                        // For example, ids "SKU1" and then "sku1" leave one entry.
                        if (!UniqueProductIds.Contains(orderLine.Product.ProductId, StringComparer.OrdinalIgnoreCase))
                        {
                            UniqueProductIds.Add(orderLine.Product.ProductId);
                        }
                    }

                    // Quantity is added for every line, including lines with a null Product.
                    TotalNumberOfProducts += orderLine.Quantity;
                }

                // This is a nullable comparison, so the first order sets the date. Later, only a
                // strictly earlier time replaces it.
                if (!DateOfFirstOrder.HasValue || pageEvent.DateTime < DateOfFirstOrder)
                {
                    DateOfFirstOrder = pageEvent.DateTime;
                }

                // Because the comparison is strict, the first event processed keeps its context
                // among orders with equal times.
                if (!DateOfLastOrder.HasValue || pageEvent.DateTime > DateOfLastOrder)
                {
                    DateOfLastOrder = pageEvent.DateTime;
                    PageData = pageData;
                    PageEventData = pageEvent;
                    VisitData = visitData;
                }
            }

            PageEventDataList.Add(new CommercePageEventData(visitData, pageData, pageEvent, analyticsData));
        }

        protected override void EndProcessPageEvents(DataTable pageEventsTable)
        {
            // With no events there is no row at all, so the division in BuildRow never sees a zero
            // count.
            if (PageEventDataList.Count > 0)
            {
                var row = pageEventsTable.NewRow();

                BuildRow(row, VisitData, PageData, PageEventData);

                pageEventsTable.Rows.Add(row);
            }
        }

        protected override void BuildTableSchema(DataTable pageEvents)
        {
            // The base schema is not called, so only these summary columns exist.
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalAmountDataList, typeof(string));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfOrders, typeof(int));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfProducts, typeof(uint));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts, typeof(int));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.DateOfFirstOrder, typeof(DateTime));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.DateOfLastOrder, typeof(DateTime));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.FrequencyOfTransactions, typeof(double));
        }

        protected override void BuildRow(DataRow row, VisitData visitData, PageData pageData, PageEventData pageEvent, ReportColumnDictionary additionalParameters = null)
        {
            row[ReportConstants.ReportServerColumns.TotalAmountDataList] = JsonConvert.SerializeObject(OrderTotalAmountList);
            row[ReportConstants.ReportServerColumns.TotalNumberOfOrders] = TotalNumberOfOrders;
            row[ReportConstants.ReportServerColumns.TotalNumberOfProducts] = TotalNumberOfProducts;
            row[ReportConstants.ReportServerColumns.DateOfFirstOrder] = (object)DateOfFirstOrder ?? DBNull.Value;
            row[ReportConstants.ReportServerColumns.DateOfLastOrder] = (object)DateOfLastOrder ?? DBNull.Value;
            row[ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts] = UniqueProductIds.Count;

            // Events are sorted by time and their consecutive gaps are summed, which equals last
            // minus first. Example: orders at 0 s, 60 s and 300 s give 300 s in total, and 300 / 3
            // = 100 is stored.
            var totalTimeBetweenEvents = new TimeSpan(0);
            CommercePageEventData previousPageEvent = null;
            foreach (var pageEventData in PageEventDataList.OrderBy(k => k.PageEventData.DateTime))
            {
                if (previousPageEvent != null)
                {
                    totalTimeBetweenEvents = totalTimeBetweenEvents + (pageEventData.PageEventData.DateTime - previousPageEvent.PageEventData.DateTime);
                }

                previousPageEvent = pageEventData;
            }

            row[ReportConstants.ReportServerColumns.FrequencyOfTransactions] = totalTimeBetweenEvents.TotalSeconds / PageEventDataList.Count;
        }
    }
}
