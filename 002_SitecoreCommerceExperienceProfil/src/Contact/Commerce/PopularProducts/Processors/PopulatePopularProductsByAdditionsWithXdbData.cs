/*
 * Specializes the popular-products processor for lines added to a cart. The base class keeps only
 * query rows whose page event matches GetPageEvent and parses their JSON custom values into a
 * dictionary. DeserializeCustomValues here turns that dictionary into CartLinesAnalyticsData.
 * PopulateRow then fills one view row from that data and the query row, finding the cart line by
 * product id to get its name and price.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts.Processors
{
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Data;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  using System.Data;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public class PopulatePopularProductsByAdditionsWithXdbData : PopulatePopularProductsWithXdbData
  {
    protected override ID GetPageEvent()
    {
      // Query rows for any other page event are skipped by the base Process before they reach this
      // class.
      return Constants.KnownPageEventIds.LinesAddedToCart;
    }

    protected override BaseAnalyticsData DeserializeCustomValues(Dictionary<string, object> pageEventDictionary)
    {
      var eventData = AnalyticsDataInitializerFactory.Create<CartLinesAnalyticsData>();
      eventData.Deserialize(pageEventDictionary);
      return eventData;
    }

    protected override void PopulateRow(BaseAnalyticsData baseEventData, DataRow sourceRow, DataRow targetRow)
    {
      // The base class passes in whatever DeserializeCustomValues returned, so this holds as long
      // as the two overrides stay paired.
      Sitecore.Diagnostics.Assert.IsTrue(baseEventData is CartLinesAnalyticsData, "baseEventData is CartLinesAnalyticsData");
      CartLinesAnalyticsData cartLinesEventData = (CartLinesAnalyticsData)baseEventData;

      var productId = sourceRow[ReportConstants.ReportServerColumns.ProductId] as string;

      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = this.GetColumnStringValue(productId);
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = sourceRow["Pages_PageEvents_DateTime"] as System.DateTime?;
      // ProductCount is converted with invariant culture, so the count never depends on the
      // server's number format.
      targetRow[ReportConstants.ClientReportSchemaColumns.Count.Name] = System.Convert.ToInt32(sourceRow[ReportConstants.ReportServerColumns.ProductCount], CultureInfo.InvariantCulture);

      // Matching ignores case, so product id abc123 in the query row finds a cart line with
      // ProductId ABC123. Find returns null when no line matches.
      var cartLine = cartLinesEventData.CartLines.Find(l => productId.Equals(l.ProductId, StringComparison.OrdinalIgnoreCase));

      // The cart line might have got removed, so work with a few options
      // Try to get the cart line from the list of cart lines
      // if this doesn't work, then store an empty value for product name
      if (cartLine != null)
      {
        // A name stored on the cart line wins; otherwise GetProductName derives one from the line.
        targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = cartLine.ProductName ?? this.GetProductName(cartLine);

        // populate price
        if (cartLine.CartLine != null && cartLine.CartLine.Product != null)
        {
          // Price is written only when the line carries a product. It is converted from the cart's
          // currency code and formatted in the reporting currency.
          targetRow[ReportConstants.ClientReportSchemaColumns.Price.Name] = this.FormatPriceToReportingCurrency(cartLine.CartLine.Product.Price, cartLinesEventData.Cart.CurrencyCode);
        }
      }
      else
      {
        // With no matching line, the name is what GetColumnStringValue gives for an empty string
        // and the price stays unset.
        targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = this.GetColumnStringValue(string.Empty);
      }
    }
  }
}
