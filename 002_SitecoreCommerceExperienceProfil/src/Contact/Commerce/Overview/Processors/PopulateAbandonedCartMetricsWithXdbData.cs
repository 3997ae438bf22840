/*
 * Fills the abandoned cart metrics view from the report query. Only the first row of
 * args.QueryResult is used; if there are no rows, an informational notification is logged and the
 * table stays empty. In both cases the view table is stored in args.ResultSet under the view name.
 * PopulateRow copies counts, dates and frequency straight across. It then reads a JSON list of
 * amounts, converts each one to the reporting currency, sums them and divides by the cart count to
 * get the average. Both results are written as formatted currency strings.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.Overview.Processors
{
  using Newtonsoft.Json;
  using Sitecore.Cintel.Commons;
  using Sitecore.Cintel.Reporting;
  using Sitecore.Cintel.Reporting.Processors;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using Sitecore.Commerce.ExperienceProfile.Common.Models;
  using Sitecore.Commerce.ExperienceProfile.Currency;

  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  [SuppressMessage("Microsoft.Naming",  "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
  public class PopulateAbandonedCartMetricsWithXdbData : ConnectClientReportProcessorBase
  {
    /// <summary>
    /// Expects args.ResultTableForView to already have the columns that
    /// ConstructAbandonedCartMetricsTable sets up.
    /// </summary>
    public override void Process(ReportProcessorArgs args)
    {
      var reportTable = args.QueryResult;
      var tableForView = args.ResultTableForView;

      // An empty query result is not an error: the view is still published below, just with no
      // rows.
      if (reportTable.Rows.Count == 0)
      {
        ReportProcessorBase.LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Information, Text = "No event data for abandoned cart metrics!" });
      }
      else
      {
        // Only the first row is read, and any further rows in the query result are ignored.
        DataRow sourceRow = reportTable.Rows[0];
        this.PopulateTable(sourceRow, tableForView);
      }

      // After looping through the query results from report server, which are filled into the result table for the view
      // update the args ResultSet to get all the rows we filled from XDB
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = tableForView;
    }

    /// <summary>
    /// The row comes from NewRow, so it carries the view table's schema. It is added only after
    /// PopulateRow has set its values.
    /// </summary>
    protected virtual void PopulateTable(DataRow sourceRow, DataTable reportTable)
    {
      // now that we have the custom event values, create and populate the data we want in the report table
      var targetRow = reportTable.NewRow();
      this.PopulateRow(sourceRow, targetRow);
      reportTable.Rows.Add(targetRow);
    }

    protected virtual void PopulateRow(DataRow sourceRow, DataRow targetRow)
    {
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfCarts.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfCarts];
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfProducts.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfProducts];
      targetRow[ReportConstants.ClientReportSchemaColumns.DateOfFirstCart.Name] = sourceRow[ReportConstants.ReportServerColumns.DateOfFirstCart];
      targetRow[ReportConstants.ClientReportSchemaColumns.DateOfLastCart.Name] = sourceRow[ReportConstants.ReportServerColumns.DateOfLastCart];
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfUniqueProducts.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts];
      targetRow[ReportConstants.ClientReportSchemaColumns.FrequencyOfTransactions.Name] = sourceRow[ReportConstants.ReportServerColumns.FrequencyOfTransactions];

      // TotalAmountDataList holds JSON for a list of AmountData, each with an amount and its own
      // currency code, so the amounts are summed only after conversion.
      List<AmountData> amountList = JsonConvert.DeserializeObject<List<AmountData>>(sourceRow[ReportConstants.ReportServerColumns.TotalAmountDataList] as string);

      var converter = CurrencyConverterFactory.Current;
      // Every amount is converted into this one reporting currency, which is also used to format
      // both results.
      var destinationCurrency = CommerceReportContext.Current.ReportingCurrency;
      decimal totalAmount = default(decimal);

      // Example: entries of 10 EUR and 20 USD that convert to 11 and 20 in the reporting currency
      // give a total of 31.
      foreach (var amount in amountList)
      {
        totalAmount += converter.Convert(amount.Amount, amount.CurrencyCode, destinationCurrency);
      }

      int totalCount = System.Convert.ToInt32(sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfCarts], CultureInfo.InvariantCulture);
      // A cart count of 0 gives an average of zero instead of dividing by zero. Otherwise, for
      // example, a total of 31 over 2 carts gives 15.5.
      var averageTotal = totalCount > 0 ? totalAmount / totalCount : decimal.Zero;

      // Both values become strings in the reporting currency, so TotalCartAmount and
      // AverageCartTotal receive formatted text, not decimals.
      string totalFormattedPrice = this.FormatToCurrencyColumn(totalAmount, destinationCurrency);
      string averageFormattedPrice = this.FormatToCurrencyColumn(averageTotal, destinationCurrency);

      targetRow[ReportConstants.ClientReportSchemaColumns.TotalCartAmount.Name] = totalFormattedPrice;
      targetRow[ReportConstants.ClientReportSchemaColumns.AverageCartTotal.Name] = averageFormattedPrice;
    }
  }
}
