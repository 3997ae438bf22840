/*
 * Builds the empty view table for the product missed-opportunities report. Process replaces any
 * existing args.ResultTableForView with a new DataTable holding five schema columns: product id,
 * name, add-line count, view count and last-accessed time. It must run before any step that adds
 * rows to args.ResultTableForView, because it throws away whatever table was there.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.MissedOpportunities.Processors
{
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  public class ConstructProductMissedOpportunitiesTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Create a new table that contains all the columns
      args.ResultTableForView = new DataTable();
      // Invariant culture keeps the table's string comparisons, sorting and filtering the same
      // whatever the server's culture is.
      args.ResultTableForView.Locale = CultureInfo.InvariantCulture;

      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductId.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductName.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductAddLineCount.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductViewCount.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LastAccessed.ToColumn());
    }
  }
}
