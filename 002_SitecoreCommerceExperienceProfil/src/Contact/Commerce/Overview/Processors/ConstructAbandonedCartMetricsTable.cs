/*
 * Prepares the view table for abandoned cart metrics. Process discards any existing
 * args.ResultTableForView and creates a new one with eight schema columns: cart total, cart count,
 * product count, first and last cart dates, average cart total, unique product count and
 * frequency. PopulateAbandonedCartMetricsWithXdbData then adds at most one row to this table.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.Overview.Processors
{
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  public class ConstructAbandonedCartMetricsTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Create a new table that contains all the columns
      args.ResultTableForView = new DataTable();
      // Invariant culture keeps the table's comparisons and sorting independent of the server's
      // current culture.
      args.ResultTableForView.Locale = CultureInfo.InvariantCulture;

      // These column names must match the ones PopulateAbandonedCartMetricsWithXdbData writes by
      // name, or indexing the DataRow there throws ArgumentException.
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalCartAmount.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfCarts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.DateOfFirstCart.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.DateOfLastCart.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.AverageCartTotal.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.TotalNumberOfUniqueProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.FrequencyOfTransactions.ToColumn());
    }
  }
}
