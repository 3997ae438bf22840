/*
 * Turns xDB order-outcome rows into order report rows. Process deserializes each query row's
 * CustomValues JSON into a string dictionary, which fills a SubmittedOrderOutcomeData.
 * PopulateTable adds one view row per usable outcome, and PopulateRow fills it. Each row gets the
 * outcome id and date from the source row, and the shop, order number, line and product counts and
 * total from the order. Rows with missing or keyless custom values are skipped, with one warning
 * per run. The table is then stored in the dataset under the view name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Cintel.Reporting;
using Sitecore.Cintel.Reporting.Processors;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.OutcomeData;
using Newtonsoft.Json;
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.OrderOutcomes.Processors
{
  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "Followinf Sitecore naming convention for such processors.")]
  public class PopulateOrderOutcomesWithXdbData : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Keeps the missing-data warning to a single notification per Process call.
      var notCreatedWarningShown = false;
      DataTable sourceDataTable = args.QueryResult;
      DataTable reportTable = args.ResultTableForView;

      foreach (DataRow dataRow in sourceDataTable.AsEnumerable())
      {
        var xdbAnalyticsJsonObject = dataRow["CustomValues"] as string;
        // A DBNull cell yields null from the as-cast and skips deserialization; an object with no
        // keys is also skipped.
        var xdbAnalyticsObject = (xdbAnalyticsJsonObject != null) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(xdbAnalyticsJsonObject) : null;
        if (xdbAnalyticsObject == null || xdbAnalyticsObject.Keys.Count == 0)
        {
          if (!notCreatedWarningShown)
          {       
            notCreatedWarningShown = true;
            LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Warning, Text = "No event data for cart removal!" });

          }

          continue;
        }

        // The factory supplies the outcome object, and SetValuesFromOutcomeValues fills its Order
        // from the string dictionary.
        var outcomeData = OutcomeDataFactory.Create<SubmittedOrderOutcomeData>();
        outcomeData.SetValuesFromOutcomeValues(xdbAnalyticsObject);
        
        this.PopulateTable(outcomeData, dataRow, reportTable);
      }

      // Replaces any table already stored under this view name, even when every source row was
      // skipped.
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = reportTable;
    }

    protected virtual void PopulateTable(SubmittedOrderOutcomeData outcomeData, DataRow sourceRow, DataTable reportTable)
    {
      var targetRow = reportTable.NewRow();
      this.PopulateRow(outcomeData, sourceRow, targetRow);
      reportTable.Rows.Add(targetRow);
    }

    protected virtual void PopulateRow(SubmittedOrderOutcomeData outcomeData, DataRow sourceRow, DataRow targetRow)
    {
      // Casting to a nullable and taking .Value fails on a DBNull OutcomeId or DateTime cell, so
      // both must be present.
      targetRow[ReportConstants.ClientReportSchemaColumns.OutcomeId.Name] = ((Guid?)sourceRow["OutcomeId"]).Value;
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = ((DateTime?)sourceRow["DateTime"]).Value;
      targetRow[ReportConstants.ClientReportSchemaColumns.ShopName.Name] = GetColumnStringValue(outcomeData.Order.ShopName);
      targetRow[ReportConstants.ClientReportSchemaColumns.OrderNumber.Name] = GetColumnStringValue(outcomeData.Order.OrderID);
      // Order.Lines must be non-null here, because its count and quantities are read without a
      // check.
      targetRow[ReportConstants.ClientReportSchemaColumns.NumberOfLines.Name] = outcomeData.Order.Lines.Count;
      uint numProducts = 0;
      // Example: lines with quantities 1, 4 and 2 give NumberOfLines 3 and NumberOfProducts 7.
      outcomeData.Order.Lines.ToList().ForEach(x => numProducts += x.Quantity);
      targetRow[ReportConstants.ClientReportSchemaColumns.NumberOfProducts.Name] = numProducts;
      // The total and its currency code go to FormatTotalToReportingCurrency, which prepares the
      // value in the reporting currency.
      targetRow[ReportConstants.ClientReportSchemaColumns.OrderTotal.Name] = this.FormatTotalToReportingCurrency(outcomeData.Order.Total, outcomeData.Order.CurrencyCode);
    }
  }
}
