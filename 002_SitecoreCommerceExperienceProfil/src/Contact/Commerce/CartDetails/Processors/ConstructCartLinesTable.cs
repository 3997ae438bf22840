/*
 * Creates the empty result table for the cart lines view and defines its schema. A new DataTable
 * with an invariant-culture locale replaces whatever ResultTableForView held before. It gets
 * eleven columns, from line number through payment method, and each is built from its schema
 * column constant by ToColumn. No rows are added here.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using System.Data;
    using System.Globalization;
    using Sitecore.Cintel.Reporting;

    public class ConstructCartLinesTable : ConnectClientReportProcessorBase
    {
        public override void Process(ReportProcessorArgs args)
        {
            args.ResultTableForView = new DataTable();
            // An invariant locale keeps string comparison, sorting and filtering on this table
            // independent of the server's culture.
            args.ResultTableForView.Locale = CultureInfo.InvariantCulture;

            // The order of these Add calls fixes each column's ordinal position in the view table.
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LineNumber.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductId.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ProductName.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Quantity.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LineTotal.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.AllowanceSubtotal.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ChargeSubtotal.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.StockStatus.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingDate.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingMethod.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.PaymentMethod.ToColumn());
        }
    }
}
