/*
 * Creates the empty cart-operations view table in args.ResultTableForView, with product id,
 * product name, quantity, price and date columns. PopulateCartOperationsWithXdbData adds its rows,
 * so this processor must run first.
 */
using System.Data;
using System.Globalization;
using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartOperations.Processors
{
  public class ConstructCartOperationsTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    {
      // Invariant culture keeps string comparison and sorting in the table independent of the
      // server culture.
      args.ResultTableForView = new DataTable { Locale = CultureInfo.InvariantCulture };
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductId.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductName.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Quantity.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Price.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Date.ToColumn());
    }
  }
}
