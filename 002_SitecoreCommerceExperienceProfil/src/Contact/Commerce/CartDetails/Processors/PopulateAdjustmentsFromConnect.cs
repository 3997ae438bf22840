namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using System.Data;
    using System.Globalization;
    using System.Text;
    using Entities.Carts;
    using Sitecore.Cintel.Reporting;
    using Sitecore.Commerce.OutcomeData;

    /// <summary>
    /// Emits one row per cart-level adjustment and, when enabled, one per line and sub-line
    /// adjustment, labelling each as charge or allowance.
    /// </summary>
    public class PopulateAdjustmentsFromConnect : PopulateCartBasedReport
    {
        private string _allowanceText;
        private string _chargeText;

        /// <summary>
        /// The charge and allowance labels are read once per run, before the base class starts
        /// filling rows that use them.
        /// </summary>
        public override void Process(ReportProcessorArgs args)
        {
            _allowanceText = CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.Allowance);
            _chargeText = CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.Charge);

            base.Process(args);
        }

        /// <summary>
        /// Populates the table.
        /// </summary>
        /// <param name="outcomeData">
        /// The outcome data.
        /// </param>
        /// <param name="cart">
        /// The cart.
        /// </param>
        /// <param name="sourceRow">
        /// The source row.
        /// </param>
        /// <param name="reportTable">
        /// The report table.
        /// </param>
        protected override void PopulateTable(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataTable reportTable)
        {
            // Adjustments is used without a null check, so the cart must always supply the
            // collection.
            if (cart.Adjustments.Count > 0)
            {
                foreach (var adjustment in cart.Adjustments)
                {
                    // Cart-level rows pass no line and no path, so their cart line number column
                    // is blank.
                    this.PopulateRow(outcomeData, cart, null, adjustment, sourceRow, reportTable, null);
                }
            }

            if (CommerceReportContext.Current.IncludeCartLineAdjustments)
            {
                foreach (var cartLine in cart.Lines)
                {
                    // One path builder per top-level line; every adjustment and sub-line of that
                    // line appends to the same builder.
                    var pathBuilder = new StringBuilder();

                    this.PopulateLineRows(outcomeData, cart, cartLine, sourceRow, reportTable, pathBuilder);
                }
            }
        }

        /// <summary>
        /// Populates the row.
        /// </summary>
        /// <param name="outcomeData">
        /// The outcome data.
        /// </param>
        /// <param name="cart">
        /// The cart.
        /// </param>
        /// <param name="cartLine">
        /// The cart line.
        /// </param>
        /// <param name="adjustment">
        /// The adjustment.
        /// </param>
        /// <param name="sourceRow">
        /// The source row.
        /// </param>
        /// <param name="reportTable">
        /// The report table.
        /// </param>
        /// <param name="cartLineNumberPath">
        /// The cart line number path.
        /// </param>
        protected virtual void PopulateRow(BaseOutcomeData outcomeData, Cart cart, CartLine cartLine, CartAdjustment adjustment, DataRow sourceRow, DataTable reportTable, StringBuilder cartLineNumberPath)
        {
            DataRow targetRow = reportTable.NewRow();

            // Each call appends this line's number to the shared path, e.g. line 2 then its
            // sub-line 1 gives "2" then "2.1". The path is restored afterwards, so a second adjustment
            // on line 2 gives "2" again.
            if (cartLineNumberPath != null)
            {
                int parentLength = cartLineNumberPath.Length;
                if (cartLineNumberPath.Length > 0)
                {
                    cartLineNumberPath.Append(".");
                }

                cartLineNumberPath.Append(cartLine.LineNumber.ToString(CultureInfo.InvariantCulture));
                targetRow[ReportConstants.ClientReportSchemaColumns.CartLineNumber.Name] = cartLineNumberPath.ToString();
                cartLineNumberPath.Length = parentLength;
            }
            else
            {
                targetRow[ReportConstants.ClientReportSchemaColumns.CartLineNumber.Name] = this.GetColumnStringValue(string.Empty);
            }

            targetRow[ReportConstants.ClientReportSchemaColumns.LineNumber.Name] = adjustment.LineNumber.ToString(CultureInfo.InvariantCulture);
            targetRow[ReportConstants.ClientReportSchemaColumns.Adjustment.Name] = adjustment.IsCharge ? this._chargeText : this._allowanceText;
            targetRow[ReportConstants.ClientReportSchemaColumns.Description.Name] = adjustment.Description;
            targetRow[ReportConstants.ClientReportSchemaColumns.Percentage.Name] = adjustment.Percentage;
            // A zero amount shows blank so percentage-only adjustments don't display a zero price.
            targetRow[ReportConstants.ClientReportSchemaColumns.Amount.Name] = adjustment.Amount == decimal.Zero ? string.Empty : this.FormatToCurrencyColumn(adjustment.Amount, cart.CurrencyCode);
            reportTable.Rows.Add(targetRow);
        }

        private void PopulateLineRows(BaseOutcomeData outcomeData, Cart cart, CartLine cartLine, DataRow sourceRow, DataTable reportTable, StringBuilder cartLineNumberPath)
        {
            foreach (var adjustment in cartLine.Adjustments)
            {
                this.PopulateRow(outcomeData, cart, cartLine, adjustment, sourceRow, reportTable, cartLineNumberPath);
            }

            // Sub-line adjustments are visited recursively and extend the same path, so their rows
            // follow the parent rows.
            if (cartLine.SubLines != null)
            {
                int parentLength = cartLineNumberPath.Length;
                if (parentLength > 0)
                {
                    cartLineNumberPath.Append(".");
                }

                cartLineNumberPath.Append(cartLine.LineNumber.ToString(CultureInfo.InvariantCulture));
                foreach (var subCartLine in cartLine.SubLines)
                {
                    this.PopulateLineRows(outcomeData, cart, subCartLine, sourceRow, reportTable, cartLineNumberPath);
                }

                cartLineNumberPath.Length = parentLength;
            }
        }
    }
}
