/*
 * Creates the empty order-outcomes view table in args.ResultTableForView, with outcome id, date,
 * shop name, line count, product count, order number and order total columns.
 * PopulateOrderOutcomesWithXdbData fills this table, so this processor has to run before it.
 */
using System.Data;
using System.Globalization;
using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.OrderOutcomes.Processors
{
  public class ConstructOrderOutcomesTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Invariant culture makes the table's string comparison and sorting independent of the
      // server's culture settings.
      args.ResultTableForView = new DataTable {Locale = CultureInfo.InvariantCulture}; 
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.OutcomeId.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Date.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShopName.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.NumberOfLines.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.NumberOfProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.OrderNumber.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.OrderTotal.ToColumn());
    }
  }
}
