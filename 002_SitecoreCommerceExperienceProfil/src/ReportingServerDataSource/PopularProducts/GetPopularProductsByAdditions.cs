using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.VisitEvents;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.PopularProducts
{
    /// <summary>
    /// A processor for retrieving popular products by linear additions of product count obtained from the cart lines added.
    /// </summary>
    public class GetPopularProductsByAdditions : GetPageEvents
    {
        /// <summary>
        /// Filled across every visit by ProcessPageEvent and grouped in EndProcessPageEvents.
        /// </summary>
        private List<CommerceProductPageEventData> _pageEventDataList = new List<CommerceProductPageEventData>();

        /// <summary>
        /// Gets or sets the list of retrieved page events.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<CommerceProductPageEventData> PageEventDataList
        {
            get { return _pageEventDataList; }
            set { _pageEventDataList = value; }
        }

        /// <summary>
        /// Processes report query.
        /// </summary>
        public override void ProcessReport()
        {
            // Replaces any configured item IDs so only lines-added-to-cart events are read.
            this.SetItemIds(new List<string>() { Constants.KnownPageEventIds.LinesAddedToCart.ToString() });
            base.ProcessReport();
        }

        /// <summary>
        /// Process a page event.
        /// </summary>
        /// <param name="pageEventsTable">The page events table to add processed data.</param>
        /// <param name="visitData">The visit data.</param>
        /// <param name="pageData">The page data.</param>
        /// <param name="pageEvent">The page event.</param>
        protected override void ProcessPageEvent(System.Data.DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
        {
            // Adds no row per event; each cart line is stored for grouping instead, so the table
            // holds one row per product.
            var cartLinesAnalyticsData = AnalyticsDataInitializerFactory.Create<CartLinesAnalyticsData>();
            cartLinesAnalyticsData.Deserialize(pageEvent.CustomValues);

            foreach (CartLineAnalyticsData cartLineAnalyticsData in cartLinesAnalyticsData.CartLines)
            {
                // One event with three cart lines counts three additions, one for each product ID.
                PageEventDataList.Add(new CommerceProductPageEventData(visitData, pageData, pageEvent, cartLinesAnalyticsData, cartLineAnalyticsData.ProductId));
            }
        }

        /// <summary>
        /// Ends the page events pocessing. This is an example of additional processing of all the retrieved data.
        /// </summary>
        /// <param name="pageEventsTable">The page events table to add processed data.</param>
        protected override void EndProcessPageEvents(System.Data.DataTable pageEventsTable)
        {
            // Add the most recent for each group.
            var topProducts = PageEventDataList.GroupBy(k => k.ProductId).OrderByDescending(g => g.Count());
            // Products with more additions come first, e.g. 5 additions before 2.
            foreach (var group in topProducts)
            {
                // The newest event stands for the group, so the row shows that visit and page.
                CommerceProductPageEventData data = group.OrderByDescending(k => k.PageEventData.DateTime).First();

                var row = pageEventsTable.NewRow();
                ReportColumnDictionary columnData = new ReportColumnDictionary()
                {
                    EventData = data,
                    ProductCount = group.Count()
                };

                // Always passes columnData, which the BuildRow override relies on being non-null.
                this.BuildRow(row, data.VisitData, data.PageData, data.PageEventData, columnData);

                pageEventsTable.Rows.Add(row);
            }

            // The base method is empty; the call keeps any later base step running.
            base.EndProcessPageEvents(pageEventsTable);
        }

        /// <summary>
        /// Builds the table schema.
        /// </summary>
        /// <param name="pageEvents">The page events table.</param>
        protected override void BuildTableSchema(DataTable pageEvents)
        {
            base.BuildTableSchema(pageEvents);
            // Added after the base columns so the inherited schema keeps its shape.
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductId, typeof(string));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductCount, typeof(int));
        }

        /// <summary>
        /// Overridden. Called from ProcessPageEvent to fill in data for a row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="visitData">The visit data.</param>
        /// <param name="pageData">The page data.</param>
        /// <param name="pageEvent">The page event.</param>
        /// <param name="additionalParameters">Additional relevant report parameters needed for processing.</param>
        protected override void BuildRow(
            DataRow row,
            VisitData visitData,
            PageData pageData,
            PageEventData pageEvent,
            ReportColumnDictionary additionalParameters = null)
        {
            base.BuildRow(row, visitData, pageData, pageEvent, additionalParameters);
            // additionalParameters is not checked for null; the only caller here always sets it.
            CommerceProductPageEventData eventData = additionalParameters.EventData as CommerceProductPageEventData;

            if (eventData != null)
            {
                row[ReportConstants.ReportServerColumns.ProductId] = eventData.ProductId;
            }

            // The count is the number of cart lines added for the product, not the quantity.
            row[ReportConstants.ReportServerColumns.ProductCount] = additionalParameters.ProductCount;
        }
    }
}
