namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.MissedOpportunities.Processors
{
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
  public class PopulateProductMissedOpportunitiesWithXdbData : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      var reportTable = args.QueryResult;
      var tableForView = args.ResultTableForView;

      // An empty query result leaves the view table empty, and no notification is logged.
      foreach (DataRow sourceRow in reportTable.AsEnumerable())
      {
        this.PopulateTable(sourceRow, tableForView);
      }

      // After looping through the query results from report server, which are filled into the result table for the view
      // update the args ResultSet to get all the rows we filled from XDB
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = tableForView;
    }

    protected virtual void PopulateTable(DataRow sourceRow, DataTable reportTable)
    {
      // now that we have the custom event values, create and populate the data we want in the report table
      var targetRow = reportTable.NewRow();
      this.PopulateRow(sourceRow, targetRow);
      reportTable.Rows.Add(targetRow);
    }

    protected virtual void PopulateRow(DataRow sourceRow, DataRow targetRow)
    {
      var productId = sourceRow[ReportConstants.ReportServerColumns.ProductId] as string;
      var productName = sourceRow[ReportConstants.ReportServerColumns.ProductName] as string;

      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = this.GetColumnStringValue(productId);
      // A product name from the query is preferred, and the lookup by ID runs only when that name
      // is null.
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = productName ?? this.GetProductName(productId);
      // The counts and last-accessed time are copied unchanged from the report-server row.
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductAddLineCount.Name] = sourceRow[ReportConstants.ReportServerColumns.ProductAddLineCount];
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductViewCount.Name] = sourceRow[ReportConstants.ReportServerColumns.ProductViewCount];
      targetRow[ReportConstants.ClientReportSchemaColumns.LastAccessed.Name] = sourceRow[ReportConstants.ReportServerColumns.LastAccessed];
    }
  }
}
