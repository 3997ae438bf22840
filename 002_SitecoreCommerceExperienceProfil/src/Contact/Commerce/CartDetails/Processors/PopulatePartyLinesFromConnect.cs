/*
 * Builds one report row per party on a cart, with the party's name, address and contact columns
 * plus its role and the cart lines tied to it. PopulateTable walks Parties and adds one row for
 * each party, and PopulateRow copies the party's fields into that row. To find the role,
 * GetPartyType looks for the shipping or payment entry that names the party. GetLineIds then turns
 * that entry's external line ids into cart line numbers through FindCartLine. A cart with no
 * parties yields no rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using Entities;
    using Entities.Carts;
    using Sitecore.Commerce.OutcomeData;

    public class PopulatePartyLinesFromConnect : PopulateCartBasedReport
    {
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
        /// The source Row.
        /// </param>
        /// <param name="reportTable">
        /// The report table.
        /// </param>
        protected override void PopulateTable(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataTable reportTable)
        {
            
            // A null or empty Parties list adds nothing to the table. Otherwise rows follow the
            // order of Parties.
            if (cart.Parties != null && cart.Parties.Count > 0)
            {
                foreach (var party in cart.Parties)
                {
                    DataRow targetRow = reportTable.NewRow();
                    PopulateRow(outcomeData, cart, party, sourceRow, targetRow);
                    reportTable.Rows.Add(targetRow);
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
        /// <param name="party">
        /// The Party.
        /// </param>
        /// <param name="sourceRow">
        /// The source Row.
        /// </param>
        /// <param name="targetRow">
        /// The target Row.
        /// </param>
        protected virtual void PopulateRow(BaseOutcomeData outcomeData, Cart cart, Party party, DataRow sourceRow, DataRow targetRow)
        {
            targetRow[ReportConstants.ClientReportSchemaColumns.PartyId.Name] = this.GetColumnStringValue(party.PartyId);
            targetRow[ReportConstants.ClientReportSchemaColumns.FirstName.Name] = this.GetColumnStringValue(party.FirstName);
            targetRow[ReportConstants.ClientReportSchemaColumns.LastName.Name] = this.GetColumnStringValue(party.LastName);
            targetRow[ReportConstants.ClientReportSchemaColumns.Address1.Name] = this.GetColumnStringValue(party.Address1);
            targetRow[ReportConstants.ClientReportSchemaColumns.Address2.Name] = this.GetColumnStringValue(party.Address2);
            targetRow[ReportConstants.ClientReportSchemaColumns.PostalCode.Name] = this.GetColumnStringValue(party.ZipPostalCode);
            targetRow[ReportConstants.ClientReportSchemaColumns.City.Name] = this.GetColumnStringValue(party.City);
            targetRow[ReportConstants.ClientReportSchemaColumns.State.Name] = this.GetColumnStringValue(party.State);
            targetRow[ReportConstants.ClientReportSchemaColumns.EmailAddress.Name] = this.GetColumnStringValue(party.Email);
            targetRow[ReportConstants.ClientReportSchemaColumns.Phone.Name] = this.GetColumnStringValue(party.PhoneNumber);
            targetRow[ReportConstants.ClientReportSchemaColumns.Country.Name] = this.GetColumnStringValue(party.Country);
            targetRow[ReportConstants.ClientReportSchemaColumns.Company.Name] = this.GetColumnStringValue(party.Company);
            string lineIdList;
            // GetPartyType returns the role and, through its out parameter, the comma-separated
            // line numbers, so both columns come from one lookup.
            targetRow[ReportConstants.ClientReportSchemaColumns.PartyType.Name] = this.GetColumnStringValue(GetPartyType(cart, party.PartyId, out lineIdList));
            targetRow[ReportConstants.ClientReportSchemaColumns.LineIdList.Name] = this.GetColumnStringValue(lineIdList);
        }

        /// <summary>
        /// Shipping entries are searched before payment entries, so a party named in both is
        /// reported with the shipping type and the shipping entry's lines. A null or empty partyId,
        /// or no matching entry, gives empty strings for both the role and the line list. The out
        /// parameter is assigned on every path.
        /// </summary>
        protected virtual string GetPartyType(Cart cart, string partyId, out string lineIdList)
        {
            if (!string.IsNullOrEmpty(partyId))
            {
                if (cart.Shipping != null)
                {
                    // The first shipping entry whose PartyID equals partyId, ignoring case, is
                    // used. Any later entries for the same party are ignored.
                    ShippingInfo shippingInfo = cart.Shipping.Where(s => partyId.Equals(s.PartyID, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (shippingInfo != null)
                    {
                        lineIdList = this.GetLineIds(cart, shippingInfo.LineIDs);
                        return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.ShippingType);
                    }
                }

                if (cart.Payment != null)
                {
                    PaymentInfo paymentInfo = cart.Payment.Where(p => partyId.Equals(p.PartyID, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (paymentInfo != null)
                    {
                        lineIdList = this.GetLineIds(cart, paymentInfo.LineIDs);
                        return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.BillingType);
                    }
                }
            }

            lineIdList = string.Empty;
            return string.Empty;
        }

        /// <summary>
        /// Gets a list of the cart line ids associated with the party.
        /// </summary>
        /// <param name="cart">The cart</param>
        /// <param name="lineIdList">the lineIDs as external cart line ids</param>
        /// <returns>a comma delimited list of line ids</returns>
        protected virtual string GetLineIds(Cart cart, IReadOnlyCollection<string> lineIdList)
        {
            if (lineIdList != null)
            {
                List<uint> cartLines = new List<uint>();
                foreach (var externalCartLineId in lineIdList)
                {
                    CartLine cartLine = this.FindCartLine(cart, externalCartLineId);
                    if (cartLine != null)
                    {
                        cartLines.Add(cartLine.LineNumber);
                    }
                }

                if (cartLines.Count > 0)
                {
                    return string.Join<uint>(",", cartLines);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the cart line from the cart that has the matching external cart line id.
        /// </summary>
        /// <param name="cart">The cart.</param>
        /// <param name="externalCartLineId">The external cart line id.</param>
        /// <returns>The cart line</returns>
        protected virtual CartLine FindCartLine(Cart cart, string externalCartLineId)
        {
            // Only the cart's top-level Lines are searched, not sub-lines. Lines with a null
            // external id are skipped, the comparison ignores case, and the first match wins. Null
            // is returned when Lines is null or nothing matches.
            CartLine cartLine = null;
            if (cart.Lines != null)
            {
                cartLine = cart.Lines.Where(line => line.ExternalCartLineId != null && line.ExternalCartLineId.Equals(externalCartLineId, System.StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            }

            return cartLine;
        }
    }
}
