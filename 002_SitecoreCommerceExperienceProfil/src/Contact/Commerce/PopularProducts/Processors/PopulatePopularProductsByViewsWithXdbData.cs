/*
 * Specializes the popular-products processor for product detail page visits. The base class keeps
 * only query rows for the VisitedProductDetailPage event and parses their JSON custom values.
 * DeserializeCustomValues here builds VisitedProductDetailsPageAnalyticsData from them. Unlike the
 * cart and order variants, PopulateRow takes the product id, name and category from the event data
 * itself. Only the date and count come from the query row, and a price is added when the event
 * recorded an amount.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts.Processors
{
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Commerce.ExperienceProfile.Currency;
  using Sitecore.Data;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public class PopulatePopularProductsByViewsWithXdbData : PopulatePopularProductsWithXdbData
  {
    protected override ID GetPageEvent()
    {
      // Query rows whose page event differs from this id never reach PopulateRow.
      return Constants.KnownPageEventIds.VisitedProductDetailPage;
    }

    protected override BaseAnalyticsData DeserializeCustomValues(Dictionary<string, object> pageEventDictionary)
    {
      var eventData = AnalyticsDataInitializerFactory.Create<VisitedProductDetailsPageAnalyticsData>();
      eventData.Deserialize(pageEventDictionary);
      return eventData;
    }

    protected override void PopulateRow(BaseAnalyticsData baseEventData, DataRow sourceRow, DataRow targetRow)
    {
      // The base class hands back the object DeserializeCustomValues built, so this type matches.
      Sitecore.Diagnostics.Assert.IsTrue(baseEventData is VisitedProductDetailsPageAnalyticsData, "baseEventData is VisitedProductDetailsPageAnalyticsData");

      var converter = CurrencyConverterFactory.Current;
      // Any recorded amount is converted into this reporting currency and formatted in it.
      var destinationCurrency = CommerceReportContext.Current.ReportingCurrency;
      VisitedProductDetailsPageAnalyticsData productViewEventData = (VisitedProductDetailsPageAnalyticsData)baseEventData;

      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = this.GetColumnStringValue(productViewEventData.ProductId);
      // The name on the event is used when present; otherwise GetProductName derives one from the
      // event data.
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = productViewEventData.ProductName ?? this.GetProductName(productViewEventData);
      targetRow[ReportConstants.ClientReportSchemaColumns.CategoryName.Name] = this.GetColumnStringValue(productViewEventData.ParentCategoryName);
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = sourceRow["Pages_PageEvents_DateTime"] as System.DateTime?;
      targetRow[ReportConstants.ClientReportSchemaColumns.Count.Name] = System.Convert.ToInt32(sourceRow[ReportConstants.ReportServerColumns.ProductCount], CultureInfo.InvariantCulture);

      // Price is filled only when the event recorded an amount. Without one, the column stays
      // unset.
      if (productViewEventData.Amount.HasValue)
      {
        // A null, empty or whitespace currency code is passed to the converter as an empty string;
        // for example, a code of three spaces becomes "".
        string sourceCurrency = string.IsNullOrWhiteSpace(productViewEventData.CurrencyCode) ? string.Empty : productViewEventData.CurrencyCode;
        decimal convertedTotalActionValue = converter.Convert(productViewEventData.Amount.Value, sourceCurrency, destinationCurrency);
        targetRow[ReportConstants.ClientReportSchemaColumns.Price.Name] = this.FormatToCurrencyColumn(convertedTotalActionValue, destinationCurrency);
      }
    }
  }
}
