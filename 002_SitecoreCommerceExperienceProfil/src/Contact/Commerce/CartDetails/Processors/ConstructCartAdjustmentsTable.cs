/*
 * Builds the empty schema for the cart adjustments report view. It creates a new invariant-culture
 * table with columns for line number, adjustment, description, percentage, amount and cart line
 * number, and stores it on the pipeline arguments without adding any rows.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    public class ConstructCartAdjustmentsTable : ConnectClientReportProcessorBase
    {
        #region Public Methods and Operators

        /// <summary>
        /// Subscriber to CIntel "processor.reporting.processReport"
        /// </summary>
        /// <param name="args">
        /// The Report Pipeline Arguments
        /// </param>
        public override void Process(ReportProcessorArgs args)
        {
            // A fresh table replaces whatever ResultTableForView held, so this processor has to
            // run before any step that writes rows to it.
            args.ResultTableForView = new DataTable();
            args.ResultTableForView.Locale = CultureInfo.InvariantCulture;
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LineNumber.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Adjustment.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Description.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Percentage.ToColumn());
            // Percentage and Amount are the source columns that CartAdjustmentsTransformer formats
            // for display.
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Amount.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartLineNumber.ToColumn());
        }

        #endregion
    }
}
