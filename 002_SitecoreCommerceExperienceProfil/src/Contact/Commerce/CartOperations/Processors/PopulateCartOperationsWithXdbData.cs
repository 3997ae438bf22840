/*
 * Expands xDB cart page events into one view row per cart line. Process reads each query row's
 * Pages_PageEvents_CustomValues JSON and deserializes it into CartLinesAnalyticsData. It then
 * hands that data to PopulateTable, which adds a row for every entry in CartLines. PopulateRow
 * fills product id, name, quantity, event date and price in each row. Source rows with null or
 * empty custom values are skipped, with one warning per run. The table is stored in the dataset
 * under the report's view name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Sitecore.Cintel.Commons;
using Sitecore.Cintel.Reporting;
using Sitecore.Commerce.AnalyticsData;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartOperations.Processors
{
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public partial class PopulateCartOperationsWithXdbData : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Logged at most once per Process call, however many rows lack data.
      var notCreatedWarningShown = false;
      DataTable sourceDataTable = args.QueryResult;
      DataTable reportTable = args.ResultTableForView;

      foreach (DataRow dataRow in sourceDataTable.AsEnumerable())
      {
        // A DBNull cell gives null from the as-cast, and that counts as empty here along with an
        // empty string; a JSON object with no keys still reaches deserialization.
        if (string.IsNullOrEmpty(dataRow["Pages_PageEvents_CustomValues"] as string))
        {
          if (!notCreatedWarningShown)
          {
            notCreatedWarningShown = true;
            LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Warning, Text = "No event data for cart removal!" });
          }

          continue;
        }

        var linesData = AnalyticsDataInitializerFactory.Create<CartLinesAnalyticsData>();
        // Values are kept as objects because CartLinesAnalyticsData.Deserialize takes a
        // Dictionary<string, object>.
        var customValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(dataRow["Pages_PageEvents_CustomValues"] as string);
        linesData.Deserialize(customValues);

        this.PopulateTable(linesData, dataRow, reportTable);
      }

      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = reportTable;
    }

    protected virtual void PopulateTable(CartLinesAnalyticsData linesData, DataRow sourceRow, DataTable reportTable)
    {
      // An event with no cart lines adds no rows. An event with three lines adds three rows that
      // share the same event date.
      foreach (var lineData in linesData.CartLines)
      {
        var targetRow = reportTable.NewRow();
        this.PopulateRow(linesData, sourceRow, targetRow, lineData);
        reportTable.Rows.Add(targetRow);
      }
    }

    protected virtual void PopulateRow(CartLinesAnalyticsData linesData, DataRow sourceRow, DataRow targetRow, CartLineAnalyticsData lineData)
    {
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = GetColumnStringValue(lineData.ProductId);
      // A stored product name is used as is; GetProductName is asked only when it is null.
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = lineData.ProductName ?? this.GetProductName(linesData, lineData);
      targetRow[ReportConstants.ClientReportSchemaColumns.Quantity.Name] = lineData.Quantity;
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = sourceRow["Pages_PageEvents_DateTime"] as DateTime?;

      // Price is set only when the line carries its product; otherwise the cell stays DBNull. The
      // cart's currency code tells the formatter which currency the price is in.
      if (lineData.CartLine != null && lineData.CartLine.Product != null)
      {
        targetRow[ReportConstants.ClientReportSchemaColumns.Price.Name] = this.FormatPriceToReportingCurrency(lineData.CartLine.Product.Price, linesData.Cart.CurrencyCode);
      }
    }
  }
}
