/*
 * Builds the single summary row of the cart details report for one cart or order. PopulateTable
 * creates a detached row, PopulateRow fills it, and only then is it added to the table.
 * PopulateRow sets the title and order number according to whether the cart is an Order, and
 * copies the date from the source row. It then works out shipping cost and savings from the cart's
 * adjustments and uses both to derive the subtotal. Last, it fills the shipping and billing
 * address blocks from the cart's parties. Each step is virtual, so a subclass can replace it on
 * its own.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Entities;
    using Entities.Carts;
    using Entities.Orders;
    using Sitecore.Cintel.Reporting;
    using Sitecore.Commerce.OutcomeData;

    /// <summary>
    /// Every path through PopulateRow writes each column it touches, either with a real value or
    /// with an empty string or the GetColumnStringValue(null) placeholder. No column this class
    /// handles is left unset.
    /// </summary>
    public class PopulateCartDetailsFromConnect : PopulateCartBasedReport
    {
        /// <summary>
        /// Populates the specified report table with order details.
        /// </summary>
        /// <param name="outcomeData">
        /// The outcome data.
        /// </param>
        /// <param name="order">
        /// The order.
        /// </param>
        /// <param name="sourceRow">
        /// The source Row.
        /// </param>
        /// <param name="reportTable">
        /// The report table.
        /// </param>
        protected override void PopulateTable(BaseOutcomeData outcomeData, Cart order, DataRow sourceRow, DataTable reportTable)
        {
            // NewRow gives a row with this table's schema but does not attach it. The row joins
            // the table only once PopulateRow has filled it.
            DataRow targetRow = reportTable.NewRow();

            // PopulateRow writes into the detached row, so an override can set extra columns
            // before the row is added.
            this.PopulateRow(outcomeData, order, sourceRow, targetRow);

            reportTable.Rows.Add(targetRow);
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
        /// <param name="sourceRow">
        /// The source Row.
        /// </param>
        /// <param name="targetRow">
        /// The target Row.
        /// </param>
        protected virtual void PopulateRow(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataRow targetRow)
        {
            // An Order shows its OrderID in both the dialog title and the order number column. A
            // plain cart gets the fixed cart dialog title and a placeholder order number.
            var order = cart as Order;
            if (order != null)
            {
                string orderDialogTitle = CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.OrderDialogTitle);
                // The retrieved text is used as a composite format string, so a {0} in it is
                // replaced by the order ID. For example, "Order {0}" with ID 1001 gives "Order
                // 1001".
                targetRow[ReportConstants.ClientReportSchemaColumns.DialogTitle.Name] = string.Format(CultureInfo.InvariantCulture, orderDialogTitle, order.OrderID);
                targetRow[ReportConstants.ClientReportSchemaColumns.OrderNumber.Name] = order.OrderID;
            }
            else
            {
                targetRow[ReportConstants.ClientReportSchemaColumns.DialogTitle.Name] = CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.CartDialogTitle);
                targetRow[ReportConstants.ClientReportSchemaColumns.OrderNumber.Name] = this.GetColumnStringValue(null);
            }

            // The source row's DateTime column must hold a DateTime value, because the cast
            // unboxes it and Value then reads it.
            targetRow[ReportConstants.ClientReportSchemaColumns.CartDate.Name] = ((System.DateTime?)sourceRow["DateTime"]).Value;

            // The same adjustment list feeds both the shipping cost and the savings calculations.
            List<CartAdjustment> adjustmentList = this.GetCartAdjustments(cart);

            // Shipping cost and savings are worked out first because each writes its own column
            // and returns the amount the subtotal below needs.
            decimal shippingCost = this.SetShippingCost(outcomeData, cart, adjustmentList, sourceRow, targetRow);
            decimal savings = this.SetSavings(outcomeData, cart, adjustmentList, sourceRow, targetRow);

            // If there is no total or no tax total, subtotal and VAT are left empty instead of
            // being computed.
            if (cart.Total != null && cart.Total.TaxTotal != null)
            {
                // The subtotal takes tax and shipping out of the total and adds savings back. For
                // example, total 110, tax 10, shipping 5 and savings 3 give 110 - 10 - 5 + 3 = 98.
                targetRow[ReportConstants.ClientReportSchemaColumns.CartSubtotal.Name] = this.FormatToCurrencyColumn(cart.Total.Amount - cart.Total.TaxTotal.Amount - shippingCost + savings, cart.CurrencyCode);
                targetRow[ReportConstants.ClientReportSchemaColumns.Vat.Name] = this.FormatToCurrencyColumn(cart.Total.TaxTotal.Amount, cart.CurrencyCode);
            }
            else
            {
                targetRow[ReportConstants.ClientReportSchemaColumns.CartSubtotal.Name] = string.Empty;
                targetRow[ReportConstants.ClientReportSchemaColumns.Vat.Name] = string.Empty;
            }

            // Unlike subtotal and VAT, the total column has no guard here. How a missing total is
            // shown is left to FormatTotalCurrencyColumn.
            targetRow[ReportConstants.ClientReportSchemaColumns.CartTotal.Name] = this.FormatTotalCurrencyColumn(cart.Total, cart.CurrencyCode);
            targetRow[ReportConstants.ClientReportSchemaColumns.CartStatus.Name] = this.GetColumnStringValue(cart.Status);
            targetRow[ReportConstants.ClientReportSchemaColumns.CurrencyCode.Name] = this.GetColumnStringValue(cart.CurrencyCode);
            targetRow[ReportConstants.ClientReportSchemaColumns.EmailAddress.Name] = this.GetColumnStringValue(cart.Email);

            // Shipping and billing are filled last, and each sets all twelve of its address
            // columns on every path.
            this.SetShippingInformation(outcomeData, cart, sourceRow, targetRow); // Shipping Info

            this.SetBillingInformation(outcomeData, cart, sourceRow, targetRow); // Billing Info
        }

        /// <summary>
        /// The shipping block comes from the buyer party: the first entry in Parties whose PartyId
        /// matches the buyer's PartyID, ignoring case. ShippingName takes the buyer party's Name,
        /// and the other columns take the matched party's fields. With no buyer or no matching
        /// party, every shipping column gets the placeholder.
        /// </summary>
        protected virtual void SetShippingInformation(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataRow targetRow)
        {
            if (cart.BuyerCustomerParty != null)
            {
                // FirstOrDefault returns null when no party matches, and that sends control to the
                // placeholder block below.
                Party party = cart.Parties.Where(p => p.PartyId.Equals(cart.BuyerCustomerParty.PartyID, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (party != null)
                {
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingName.Name] = this.GetColumnStringValue(cart.BuyerCustomerParty.Name);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingFirstName.Name] = this.GetColumnStringValue(party.FirstName);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingLastName.Name] = this.GetColumnStringValue(party.LastName);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingAddress1.Name] = this.GetColumnStringValue(party.Address1);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingAddress2.Name] = this.GetColumnStringValue(party.Address2);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingPostalCode.Name] = this.GetColumnStringValue(party.ZipPostalCode);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCity.Name] = this.GetColumnStringValue(party.City);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCompany.Name] = this.GetColumnStringValue(party.Company);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCountry.Name] = this.GetColumnStringValue(party.Country);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingState.Name] = this.GetColumnStringValue(party.State);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingEmail.Name] = this.GetColumnStringValue(party.Email);
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingPhone.Name] = this.GetColumnStringValue(party.PhoneNumber);
                    return;
                }
            }

            // One placeholder value is computed once and written to all twelve shipping columns.
            var value = this.GetColumnStringValue(null);
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingFirstName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingLastName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingAddress1.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingAddress2.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingPostalCode.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCity.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCompany.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCountry.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingState.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingEmail.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingPhone.Name] = value;
        }

        /// <summary>
        /// Billing follows the same pattern, but it matches Parties against the accounting party's
        /// PartyID. If that party is missing or unmatched, all twelve billing columns get the
        /// placeholder computed up front.
        /// </summary>
        protected virtual void SetBillingInformation(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataRow targetRow)
        {
            var value = this.GetColumnStringValue(null);
            if (cart.AccountingCustomerParty != null)
            {
                Party party = cart.Parties.Where(p => p.PartyId.Equals(cart.AccountingCustomerParty.PartyID, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (party != null)
                {
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingName.Name] = cart.BuyerCustomerParty == null ? value : this.GetColumnStringValue(cart.BuyerCustomerParty.Name);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingFirstName.Name] = this.GetColumnStringValue(party.FirstName);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingLastName.Name] = this.GetColumnStringValue(party.LastName);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingAddress1.Name] = this.GetColumnStringValue(party.Address1);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingAddress2.Name] = this.GetColumnStringValue(party.Address2);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingPostalCode.Name] = this.GetColumnStringValue(party.ZipPostalCode);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingCity.Name] = this.GetColumnStringValue(party.City);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingCompany.Name] = this.GetColumnStringValue(party.Company);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingCountry.Name] = this.GetColumnStringValue(party.Country);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingState.Name] = this.GetColumnStringValue(party.State);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingEmail.Name] = this.GetColumnStringValue(party.Email);
                    targetRow[ReportConstants.ClientReportSchemaColumns.BillingPhone.Name] = this.GetColumnStringValue(party.PhoneNumber);
                    return;
                }
            }

            targetRow[ReportConstants.ClientReportSchemaColumns.BillingName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingFirstName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingLastName.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingAddress1.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingAddress2.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingPostalCode.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingCity.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingCompany.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingCountry.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingState.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingEmail.Name] = value;
            targetRow[ReportConstants.ClientReportSchemaColumns.BillingPhone.Name] = value;
        }

        /// <summary>
        /// Shipping cost is the amount of the first charge adjustment whose Description is
        /// "Shipping", ignoring case. Later matches are ignored, so shipping charges of 5 then 2
        /// give 5. With no match the column is empty and zero is returned, so the subtotal
        /// subtracts nothing.
        /// </summary>
        protected virtual decimal SetShippingCost(BaseOutcomeData outcomeData, Cart cart, List<CartAdjustment> adjustmentList, DataRow sourceRow, DataRow targetRow)
        {
            decimal shippingCost = new decimal();
            if (cart.Adjustments != null)
            {
                // Only charges are checked here. An allowance described as Shipping is counted
                // under savings instead.
                CartAdjustment adjustment = adjustmentList.Where(a => a.IsCharge && !string.IsNullOrEmpty(a.Description) && a.Description.Equals("Shipping", System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (adjustment != null)
                {
                    shippingCost = adjustment.Amount;
                    targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCost.Name] = this.FormatToCurrencyColumn(adjustment.Amount, cart.CurrencyCode);
                    return shippingCost;
                }
            }

            targetRow[ReportConstants.ClientReportSchemaColumns.ShippingCost.Name] = string.Empty;
            return shippingCost;
        }

        /// <summary>
        /// Savings is the sum of all non-charge adjustments, so allowances of 3 and 2 give 5. That
        /// sum is written as currency and returned for the subtotal. With no allowances the column
        /// is empty and zero is returned.
        /// </summary>
        protected virtual decimal SetSavings(BaseOutcomeData outcomeData, Cart cart, List<CartAdjustment> adjustmentList, DataRow sourceRow, DataRow targetRow)
        {
            decimal savings = new decimal();
            if (cart.Adjustments != null)
            {
                // Where is lazy, so Count and Sum below each enumerate the filtered list again.
                var adjustments = adjustmentList.Where(a => !a.IsCharge);

                if (adjustments != null && adjustments.Count() > 0)
                {
                    // Amounts are summed as stored, with no change of sign, and the subtotal adds
                    // them back exactly as given.
                    decimal totalSavings = adjustments.Sum(amount => amount.Amount);

                    targetRow[ReportConstants.ClientReportSchemaColumns.Savings.Name] = this.FormatToCurrencyColumn(totalSavings, cart.CurrencyCode);
                    return totalSavings;
                }
            }

            targetRow[ReportConstants.ClientReportSchemaColumns.Savings.Name] = string.Empty;
            return savings;
        }
    }
}
