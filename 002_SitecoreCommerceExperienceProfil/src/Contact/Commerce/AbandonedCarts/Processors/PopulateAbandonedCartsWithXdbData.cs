/*
 * Turns xDB query rows into abandoned-cart report rows. Process reads each row of args.QueryResult
 * and deserializes its CustomValues JSON into a string dictionary, which fills an
 * AbandonedCartOutcomeData. PopulateTable then adds one view row per usable source row to the
 * table from ConstructAbandonedCartsTable, and PopulateRow fills it. Cart totals are converted
 * into the current reporting currency. Source rows without custom values are skipped, and one
 * warning covers the whole run. The finished table, even if empty, is stored in the result set's
 * dataset under the view name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Sitecore.Cintel.Commons;
using Sitecore.Cintel.Reporting;
using Sitecore.Cintel.Reporting.Processors;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.ExperienceProfile.Currency;
using Sitecore.Commerce.OutcomeData;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.AbandonedCarts.Processors
{

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public class PopulateAbandonedCartsWithXdbData : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Lives across the whole loop, so the warning is logged at most once per Process call,
      // however many rows lack data.
      var notCreatedWarningShown = false;
      DataTable sourceDataTable = args.QueryResult;
      DataTable reportTable = args.ResultTableForView;

      foreach (DataRow dataRow in sourceDataTable.AsEnumerable())
      {
        var xdbAnalyticsJsonObject = dataRow["CustomValues"] as string;
        // A DBNull cell makes the as-cast yield null, so deserialization is skipped. A JSON object
        // with no keys is treated the same as no data.
        var xdbAnalyticsObject = (xdbAnalyticsJsonObject != null) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(xdbAnalyticsJsonObject) : null;
        if (xdbAnalyticsObject == null || xdbAnalyticsObject.Keys.Count == 0)
        {
          if (!notCreatedWarningShown)
          {       
            notCreatedWarningShown = true;
            // Warning id 13 with this same text is also logged by the cart-operations and
            // order-outcomes processors.
            LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Warning, Text = "No event data for cart removal!" });

          }

          continue;
        }

        // The factory supplies the outcome object, and SetValuesFromOutcomeValues fills it from
        // the dictionary; PopulateRow later reads its Cart.
        var outcomeData = OutcomeDataFactory.Create<AbandonedCartOutcomeData>();
        outcomeData.SetValuesFromOutcomeValues(xdbAnalyticsObject);
        
        this.PopulateTable(outcomeData, dataRow, reportTable);
      }

      // Assigning by view name replaces any table already stored under that name.
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = reportTable;
    }

    /// <summary>
    /// Adds exactly one view row per outcome; virtual so a subclass can change how rows are created
    /// or added.
    /// </summary>
    protected virtual void PopulateTable(AbandonedCartOutcomeData outcomeData, DataRow sourceRow, DataTable reportTable)
    {
      var targetRow = reportTable.NewRow();
      this.PopulateRow(outcomeData, sourceRow, targetRow);
      reportTable.Rows.Add(targetRow);
    }

    /// <summary>
    /// Copies the outcome id and date from the source row, and the line, product, shop and total
    /// figures from the outcome's Cart.
    /// </summary>
    protected virtual void PopulateRow(AbandonedCartOutcomeData outcomeData, DataRow sourceRow, DataRow targetRow )
    {
      var currentReportingCurrency = CommerceReportContext.Current.ReportingCurrency;
      var currencyConverter = CurrencyConverterFactory.Current;

      // Both counts stay 0 when the cart has no Lines collection. Example: two lines with
      // quantities 2 and 3 give numLines 2 and numProducts 5.
      uint numProducts = 0;
      uint numLines = 0;
      if (outcomeData.Cart.Lines != null)
      {
        numLines = Convert.ToUInt32(outcomeData.Cart.Lines.Count);
        outcomeData.Cart.Lines.ToList().ForEach(x => numProducts += x.Quantity);

      }

      // The nullable cast followed by .Value fails if the source OutcomeId or DateTime cell is
      // DBNull, so the query must supply both values.
      targetRow[ReportConstants.ClientReportSchemaColumns.OutcomeId.Name] = ((Guid?)sourceRow["OutcomeId"]).Value;
      targetRow[ReportConstants.ClientReportSchemaColumns.NumberOfProducts.Name] = numProducts;
      targetRow[ReportConstants.ClientReportSchemaColumns.NumberOfLines.Name] = numLines;
      targetRow[ReportConstants.ClientReportSchemaColumns.Date.Name] = ((DateTime?)sourceRow["DateTime"]).Value;
      targetRow[ReportConstants.ClientReportSchemaColumns.ShopName.Name] = outcomeData.Cart.ShopName;

      // Without a total, the CartTotal cell stays DBNull rather than zero.
      if (outcomeData.Cart.Total != null)
      {
        // A blank code becomes an empty string before conversion. The configured converter then
        // maps the amount into the reporting currency (DefaultCurrencyConverter returns it
        // unchanged), and FormatToCurrencyColumn shapes it for the column.
        string cartTotalCurrency = String.IsNullOrWhiteSpace(outcomeData.Cart.Total.CurrencyCode) ? String.Empty : outcomeData.Cart.Total.CurrencyCode;
        decimal cartTotalAmount = currencyConverter.Convert(outcomeData.Cart.Total.Amount, cartTotalCurrency,
          currentReportingCurrency);
        targetRow[ReportConstants.ClientReportSchemaColumns.CartTotal.Name] =
          this.FormatToCurrencyColumn(cartTotalAmount, currentReportingCurrency);
      }
    }

  }
}
