/*
 * Prepares the view table for order metrics. Process discards any existing args.ResultTableForView
 * and creates a new one with eight schema columns: order total, order count, product count, first
 * and last order dates, average order total, unique product count and frequency.
 * PopulateOrderMetricsWithXdbData then adds at most one row to this table.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.Overview.Processors
{
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  public class ConstructOrderMetricsTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Create a new table that contains all the columns
      args.ResultTableForView = new DataTable();
      // Invariant culture keeps the table's comparisons and sorting independent of the server's
      // current culture.
      args.ResultTableForView.Locale = CultureInfo.InvariantCulture;

      // Every name added here must match one that PopulateOrderMetricsWithXdbData writes to, since
      // a DataRow indexed by an unknown column name throws.
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalOrderAmount.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfOrders.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.DateOfFirstOrder.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.DateOfLastOrder.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.AverageOrderTotal.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfUniqueProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.FrequencyOfTransactions.ToColumn());
    }
  }
}
