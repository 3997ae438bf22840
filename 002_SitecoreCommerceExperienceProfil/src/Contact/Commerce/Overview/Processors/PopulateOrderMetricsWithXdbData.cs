/*
 * Fills the order metrics view from the report query. Only the first row of args.QueryResult is
 * used; if there are no rows, an informational notification is logged and the table stays empty.
 * In both cases the view table is stored in args.ResultSet under the view name. PopulateRow copies
 * counts, dates and frequency across. It then reads a JSON list of amounts in their own
 * currencies, converts each one to the reporting currency, sums them and divides by the order
 * count. Both the total and the average are written as formatted currency strings.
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

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
  public class PopulateOrderMetricsWithXdbData : ConnectClientReportProcessorBase
  {
    /// <summary>
    /// Expects args.ResultTableForView to already carry the columns that ConstructOrderMetricsTable
    /// creates.
    /// </summary>
    public override void Process(ReportProcessorArgs args)
    {
      var reportTable = args.QueryResult;
      var tableForView = args.ResultTableForView;

      // With no rows the view is still published below, as an empty table, after the notification
      // is logged.
      if (reportTable.Rows.Count == 0)
      {
        ReportProcessorBase.LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Information, Text = "No event data for order metrics!" });
      }
      else
      {
        // Any rows after the first are ignored.
        DataRow sourceRow = reportTable.Rows[0];
        this.PopulateTable(sourceRow, tableForView);
      }

      // After looping through the query results from report server, which are filled into the result table for the view
      // update the args ResultSet to get all the rows we filled from XDB
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = tableForView;
    }

    /// <summary>
    /// NewRow gives a row with the view table's schema. It is appended only once PopulateRow has
    /// filled it.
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
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfOrders.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfOrders];
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfProducts.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfProducts];
      targetRow[ReportConstants.ClientReportSchemaColumns.DateOfFirstOrder.Name] = sourceRow[ReportConstants.ReportServerColumns.DateOfFirstOrder];
      targetRow[ReportConstants.ClientReportSchemaColumns.DateOfLastOrder.Name] = sourceRow[ReportConstants.ReportServerColumns.DateOfLastOrder];
      targetRow[ReportConstants.ClientReportSchemaColumns.TotalNumberOfUniqueProducts.Name] = sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts];
      targetRow[ReportConstants.ClientReportSchemaColumns.FrequencyOfTransactions.Name] = sourceRow[ReportConstants.ReportServerColumns.FrequencyOfTransactions];

      // Each AmountData entry pairs an amount with its currency code, so orders placed in
      // different currencies can be combined after conversion.
      List<AmountData> amountList = JsonConvert.DeserializeObject<List<AmountData>>(sourceRow[ReportConstants.ReportServerColumns.TotalAmountDataList] as string);

      var converter = CurrencyConverterFactory.Current;
      // All amounts are converted to this reporting currency, and the same currency is used to
      // format the total and the average.
      var destinationCurrency = CommerceReportContext.Current.ReportingCurrency;
      decimal totalAmount = default(decimal);

      // Example: entries of 50 GBP and 40 USD that convert to 60 and 40 add up to 100 in the
      // reporting currency.
      foreach (var amount in amountList)
      {
        totalAmount += converter.Convert(amount.Amount, amount.CurrencyCode, destinationCurrency);
      }

      int totalCount = System.Convert.ToInt32(sourceRow[ReportConstants.ReportServerColumns.TotalNumberOfOrders], CultureInfo.InvariantCulture);
      // Zero orders give an average of zero instead of a division by zero. For example, 100 over 4
      // orders gives 25.
      var averageTotal = totalCount > 0 ? totalAmount / totalCount : decimal.Zero;

      // The total and average are stored as formatted currency text in the reporting currency.
      string totalFormattedPrice = this.FormatToCurrencyColumn(totalAmount, destinationCurrency);
      string averageFormattedPrice = this.FormatToCurrencyColumn(averageTotal, destinationCurrency);

      targetRow[ReportConstants.ClientReportSchemaColumns.TotalOrderAmount.Name] = totalFormattedPrice;
      targetRow[ReportConstants.ClientReportSchemaColumns.AverageOrderTotal.Name] = averageFormattedPrice;
    }
  }
}
