/*
 * Specializes the popular-products processor for created orders. The base class keeps only query
 * rows for the VisitorOrderCreated page event and parses their JSON custom values.
 * DeserializeCustomValues here builds OrderGoalAnalyticsData from that dictionary. PopulateRow
 * copies id, date and count from the query row, then looks up the order line for that product to
 * fill the name and price.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts.Processors
{
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Data;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public class PopulatePopularProductsByPurchaseWithXdbData : PopulatePopularProductsWithXdbData
  {
    protected override ID GetPageEvent()
    {
      // The base Process compares each query row's page event definition id against this id and
      // skips any row that does not match.
      return Constants.KnownPageEventIds.VisitorOrderCreated;
    }

    protected override BaseAnalyticsData DeserializeCustomValues(Dictionary<string, object> pageEventDictionary)
    {
      var eventData = AnalyticsDataInitializerFactory.Create<OrderGoalAnalyticsData>();
      eventData.Deserialize(pageEventDictionary);
      return eventData;
    }

    protected override void PopulateRow(BaseAnalyticsData baseEventData, DataRow sourceRow, DataRow targetRow)
    {
      // This holds because the base class passes back exactly the object DeserializeCustomValues
      // returned.
      Sitecore.Diagnostics.Assert.IsTrue(baseEventData is OrderGoalAnalyticsData, "baseEventData is OrderGoalAnalyticsData");
      OrderGoalAnalyticsData orderGoalEventData = (OrderGoalAnalyticsData)baseEventData;

      var productId = sourceRow[ReportConstants.ReportServerColumns.ProductId] as string;

      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = this.GetColumnStringValue(productId);
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = sourceRow["Pages_PageEvents_DateTime"] as System.DateTime?;
      // The count comes from the query row and is parsed with invariant culture.
      targetRow[ReportConstants.ClientReportSchemaColumns.Count.Name] = System.Convert.ToInt32(sourceRow[ReportConstants.ReportServerColumns.ProductCount], CultureInfo.InvariantCulture);

      // Product ids are compared ignoring case, and the first matching order line is used when
      // several share an id.
      var cartLine = orderGoalEventData.Order.Lines.Where(l => productId.Equals(l.Product.ProductId, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

      // The cart line might have got removed, so work with a few options
      // Try to get the cart line from the list of cart lines
      // if this doesn't work, then store an empty value for product name
      if (cartLine != null)
      {
        // A stored product name is preferred; GetProductName is used only when that name is null.
        targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = cartLine.Product.ProductName ?? this.GetProductName(cartLine);
        // The price is converted from the order's currency code into the reporting currency and
        // written as formatted text.
        targetRow[ReportConstants.ClientReportSchemaColumns.Price.Name] = this.FormatPriceToReportingCurrency(cartLine.Product.Price, orderGoalEventData.Order.CurrencyCode);
      }
      else
      {
        // When no order line matches, the name gets GetColumnStringValue's value for an empty
        // string and the price is left unset.
        targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = this.GetColumnStringValue(string.Empty);
      }
    }
  }
}
