/*
 * Builds the missed-opportunities report: products a contact viewed or added to a cart but never
 * ordered. ProcessReport hands three event ids to SetItemIds before base.ProcessReport runs.
 * ProcessPageEvent handles each event it gets: product-page views and cart-line additions go into
 * _viewedProductList, and orders go into _customerOrderList. EndProcessPageEvents then drops every
 * viewed entry whose product id appears, ignoring case, in any ordered line. After that it writes
 * one row per remaining product id. BuildRow counts views and cart additions for the id, takes the
 * latest event time and finds a product name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.VisitEvents;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.OutcomeData;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Metrics.MissedOpportunities
{
  public class GetProductMissedOpportunities : GetPageEvents
  {
    /// <summary>
    /// Holds both product-page views and cart-line additions; they are told apart by the type of
    /// their AnalyticsData.
    /// </summary>
    private List<CommerceProductPageEventData> _viewedProductList = new List<CommerceProductPageEventData>();
    /// <summary>
    /// Order events whose lines decide which viewed products are removed before rows are written.
    /// </summary>
    private List<CommercePageEventData> _customerOrderList = new List<CommercePageEventData>();
    /// <summary>
    /// Definition ids are converted once and compared with each event's PageEventDefinitionId.
    /// </summary>
    private static Guid visitedProductDetailPageGuid = Constants.KnownPageEventIds.VisitedProductDetailPage.ToGuid();
    private static Guid visitorOrderCreatedGuid = Constants.KnownPageEventIds.VisitorOrderCreated.ToGuid();
    private static Guid linesAddedToCartGuid = Constants.KnownPageEventIds.LinesAddedToCart.ToGuid();

    /// <summary>
    /// Processes the report.
    /// </summary>
    public override void ProcessReport()
    {
      // These are the same three event kinds that ProcessPageEvent recognizes; events of any other
      // definition are ignored there.
      SetItemIds(new List<string>()
      {
        Constants.KnownPageEventIds.VisitedProductDetailPage.ToString(),
        Constants.KnownPageEventIds.VisitorOrderCreated.ToString(),
        Constants.KnownPageEventIds.LinesAddedToCart.ToString()
      });
      base.ProcessReport();
    }

    protected override void ProcessPageEvent(DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
    {
      if (pageEvent.PageEventDefinitionId == visitedProductDetailPageGuid)
      {
        var visitedProductDetailsPageAnalyticsData = AnalyticsDataInitializerFactory.Create<VisitedProductDetailsPageAnalyticsData>();
        visitedProductDetailsPageAnalyticsData.Deserialize(pageEvent.CustomValues);
        this._viewedProductList.Add(new CommerceProductPageEventData(visitData, pageData, pageEvent, visitedProductDetailsPageAnalyticsData, visitedProductDetailsPageAnalyticsData.ProductId));
      }
      else if (pageEvent.PageEventDefinitionId == linesAddedToCartGuid)
      {
        var cartLinesAnalyticsData = AnalyticsDataInitializerFactory.Create<CartLinesAnalyticsData>();
        cartLinesAnalyticsData.Deserialize(pageEvent.CustomValues);
        // One entry per cart line, so adding two products in one event records two entries.
        foreach (var cartLineAnalyticsData in cartLinesAnalyticsData.CartLines)
        {
          this._viewedProductList.Add(new CommerceProductPageEventData(visitData, pageData, pageEvent, cartLinesAnalyticsData,
            cartLineAnalyticsData.ProductId));
        }
      }
      else if (pageEvent.PageEventDefinitionId == visitorOrderCreatedGuid)
      {
        var orderGoalAnalyticsData = AnalyticsDataInitializerFactory.Create<OrderGoalAnalyticsData>();
        orderGoalAnalyticsData.Deserialize(pageEvent.CustomValues);
        this._customerOrderList.Add(new CommercePageEventData(visitData, pageData, pageEvent, orderGoalAnalyticsData));
      }
    }

    /// <summary>
    /// Ends the process page events.
    /// </summary>
    /// <param name="pageEventsTable">The page events table.</param>
    protected override void EndProcessPageEvents(DataTable pageEventsTable)
    {
      foreach (CommercePageEventData commerceOrderPageEventData in _customerOrderList)
      {
        // The cast holds because ProcessPageEvent adds only OrderGoalAnalyticsData to
        // _customerOrderList.
        foreach (var orderLine in ((OrderGoalAnalyticsData)commerceOrderPageEventData.AnalyticsData).Order.Lines)
        {
          // A line without a product has no id to match, so it removes nothing.
          if (orderLine.Product == null)
          {
            continue;
          }

          // Example: viewed ids ABC, abc and XYZ, plus an order line for Abc, leave only XYZ.
          this._viewedProductList.RemoveAll(m => m.ProductId.Equals(orderLine.Product.ProductId, StringComparison.OrdinalIgnoreCase));
        }
      }

      // Each group supplies only its key; BuildRow recounts the matching entries from the list
      // itself.
      foreach (var viewedProductDataGroup in this._viewedProductList.GroupBy(k => k.ProductId))
      {
        DataRow row = pageEventsTable.NewRow();
        ReportColumnDictionary additionalParms = new ReportColumnDictionary { ProductId = viewedProductDataGroup.Key };
        // Visit, page and event are passed as null; BuildRow uses only the product id in
        // additionalParms.
        BuildRow(row, null, null, null, additionalParms);
        pageEventsTable.Rows.Add(row);
      }
    }

    /// <summary>
    /// Builds the table schema.
    /// </summary>
    /// <param name="pageEvents">The page events.</param>
    protected override void BuildTableSchema(DataTable pageEvents)
    {
      // The column types set what BuildRow writes: counts as int, last access as DateTime, id and
      // name as strings.
      pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductId, typeof(string));
      pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductName, typeof(string));
      pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductAddLineCount, typeof(int));
      pageEvents.Columns.Add(ReportConstants.ReportServerColumns.ProductViewCount, typeof(int));
      pageEvents.Columns.Add(ReportConstants.ReportServerColumns.LastAccessed, typeof(DateTime));
    }

    /// <summary>
    /// additionalParameters must be non-null and carry the product id. Example: two detail-page
    /// views and one cart addition for an id give ProductViewCount 2 and ProductAddLineCount 1, and
    /// LastAccessed is the latest of the three event times.
    /// </summary>
    protected override void BuildRow(DataRow row, VisitData visitData, PageData pageData, PageEventData pageEvent, ReportColumnDictionary additionalParameters = null)
    {
      string productId = additionalParameters.ProductId;
      var productViewedList = this._viewedProductList.FindAll(m => m.ProductId.Equals(productId, StringComparison.OrdinalIgnoreCase));

      var productViewCount = productViewedList.FindAll(e => e.AnalyticsData is VisitedProductDetailsPageAnalyticsData).Count();
      var productAddLineCount = productViewedList.FindAll(e => e.AnalyticsData is CartLinesAnalyticsData).Count();
      // First() needs at least one match, which holds because each product id comes from this same
      // list.
      var lastAccessTime = (from k in productViewedList orderby k.PageEventData.DateTime descending select k).First().PageEventData.DateTime;
      row[ReportConstants.ReportServerColumns.ProductId] = productId;
      row[ReportConstants.ReportServerColumns.ProductAddLineCount] = productAddLineCount;
      row[ReportConstants.ReportServerColumns.ProductViewCount] = productViewCount;
      row[ReportConstants.ReportServerColumns.LastAccessed] = lastAccessTime;
      // The name comes from the first collected entry for this id, which may be a page view or a
      // cart addition.
      row[ReportConstants.ReportServerColumns.ProductName] = this.GetProductName(productViewedList.First().AnalyticsData, productId);
    }

    /// <summary>
    /// Any data that is not a product-page view is cast to CartLinesAnalyticsData, matching the two
    /// kinds collected in _viewedProductList. An empty string comes back when no cart line carries
    /// the id.
    /// </summary>
    protected virtual string GetProductName(BaseAnalyticsData analyticsData, string productId)
    {
      if (analyticsData is VisitedProductDetailsPageAnalyticsData)
      {
        return ((VisitedProductDetailsPageAnalyticsData)analyticsData).ProductName;
      }

      var cartLineData = ((CartLinesAnalyticsData)analyticsData).CartLines.Find(l => l.ProductId.Equals(productId, StringComparison.OrdinalIgnoreCase));
      if (cartLineData != null)
      {
        return cartLineData.ProductName;
      }

      return String.Empty;
    }
  }
}
