/*
 * Builds the empty schema for the cart details report view. Process creates a new table, stores it
 * on the pipeline arguments and then calls DefineReportColumns to set the invariant locale and add
 * the header, totals, shipping-address and billing-address columns. DefineReportColumns is
 * virtual, so a subclass can change the column set while keeping the same creation step. The table
 * must be assigned to args before DefineReportColumns runs, because the first two columns are
 * added through args.ResultTableForView rather than through the table parameter.
 */
using System.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    public class ConstructCartDetailsTable : ConnectClientReportProcessorBase
    {
        #region Public Methods and Operators

        /// <summary>
        /// Subscriber to CIntel "processor.reporting.processReport"
        /// </summary>
        /// <param name="args">
        /// The Report Pipeline Arguments
        /// </param>
        [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "It is set later on")]
        public override void Process(ReportProcessorArgs args)
        {
            // The locale is not set here; DefineReportColumns sets it, which is why the CA1306
            // warning is suppressed on this method.
            args.ResultTableForView = new DataTable();

            this.DefineReportColumns(args, args.ResultTableForView);
        }

        /// <summary>
        /// Adds the columns in a fixed order: dialog title and order number; then cart date,
        /// totals, status, currency and email; then the shipping party fields; then the matching
        /// billing party fields. DialogTitle and OrderNumber go to args.ResultTableForView, while
        /// the rest go to table. The two are the same object only when called from Process, so a
        /// caller passing a different table would split the columns across two tables.
        /// </summary>
        public virtual void DefineReportColumns(ReportProcessorArgs args, DataTable table)
        {
            // An invariant-culture locale makes string comparisons, sorting and filtering on this
            // table independent of the server's current culture.
            table.Locale = CultureInfo.InvariantCulture;
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.DialogTitle.ToColumn());
            args.ResultTableForView.Columns.Add(ReportConstants.ClientReportSchemaColumns.OrderNumber.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartDate.ToColumn());
            // CartDate, CartSubtotal, ShippingCost, Vat, Savings and CartTotal are the columns
            // OrderDetailsTransformer turns into formatted display columns.
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartSubtotal.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingCost.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartStatus.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.CurrencyCode.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.EmailAddress.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.Vat.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.Savings.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.CartTotal.ToColumn());

            // The shipping block mirrors the billing block below field for field: name, first and
            // last name, two address lines, postal code, city, company, country, state, email and
            // phone.
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingFirstName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingLastName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingAddress1.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingAddress2.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingPostalCode.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingCity.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingCompany.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingCountry.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingState.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingEmail.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.ShippingPhone.ToColumn());

            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingFirstName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingLastName.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingAddress1.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingAddress2.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingPostalCode.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingCity.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingCompany.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingCountry.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingState.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingEmail.ToColumn());
            table.Columns.Add(ReportConstants.ClientReportSchemaColumns.BillingPhone.ToColumn());
        }

        #endregion
    }
}
