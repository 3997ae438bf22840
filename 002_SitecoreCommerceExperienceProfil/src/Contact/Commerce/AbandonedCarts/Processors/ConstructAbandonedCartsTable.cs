/*
 * Builds the empty view table for the abandoned-carts report and stores it in
 * args.ResultTableForView, with columns for outcome id, cart total, date, product count, shop name
 * and line count. PopulateAbandonedCartsWithXdbData reads this table and adds rows to it, so this
 * processor must run before that one.
 */
using System.Data;
using System.Globalization;
using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.AbandonedCarts.Processors
{
  public class ConstructAbandonedCartsTable : ConnectClientReportProcessorBase
  {
    public override void Process(ReportProcessorArgs args)
    { 
      // Invariant culture keeps the DataTable's locale-dependent behaviour, such as string
      // comparison and sorting, independent of the server culture.
      args.ResultTableForView = new DataTable { Locale = CultureInfo.InvariantCulture }; 
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.OutcomeId.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartTotal.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Date.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.NumberOfProducts.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShopName.ToColumn());
      args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.NumberOfLines.ToColumn());      
    }
  }
}
