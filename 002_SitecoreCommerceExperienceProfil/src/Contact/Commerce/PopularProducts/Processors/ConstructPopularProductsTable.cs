/*
 * Builds the empty view table shared by the popular-products processors. Process replaces any
 * existing args.ResultTableForView with a new DataTable holding six schema columns: product id,
 * name, category, price, date and count. It must run before the populate processors, because they
 * add rows to this table by these column names.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts.Processors
{
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using System.Data;
  using System.Globalization;

  public class ConstructPopularProductsTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Create a new table that contains all the columns
      args.ResultTableForView = new DataTable();
      // Invariant culture keeps comparisons and sorting in the table the same on every server
      // culture.
      args.ResultTableForView.Locale = CultureInfo.InvariantCulture;

      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductId.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductName.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.CategoryName.ToColumn());
      // Price is the only column that can stay unset, because the populate processors fill it only
      // when price data is found.
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Price.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Date.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Count.ToColumn());
    }
  }
}
