/*
 * Builds the empty schema for the party lines report view. Process replaces
 * args.ResultTableForView with a new invariant-culture table and adds columns for the party
 * identifier, name, address, email, phone, country and company, plus a party type and a list of
 * line identifiers. No rows are added here.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    public class ConstructPartyLinesTable : ConnectClientReportProcessorBase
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
            // Any table set earlier in the pipeline is discarded at this point, so this processor
            // must come before any step that adds rows.
            args.ResultTableForView = new DataTable();
            // An invariant locale keeps string comparisons, sorting and filtering on the table
            // independent of the server culture.
            args.ResultTableForView.Locale = CultureInfo.InvariantCulture;
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.PartyId.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.FirstName.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LastName.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Address1.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Address2.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.PostalCode.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.City.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.State.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.EmailAddress.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Phone.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Country.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.Company.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.PartyType.ToColumn());
            // LineIdList holds a list of line identifiers in one column; how that list is encoded
            // is up to the processor that fills the rows.
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.LineIdList.ToColumn());
        }

        #endregion
    }
}
