/*
 * Adds formatted display columns to a cart lines report result. Once the base transformer has run,
 * the line total and the allowance and charge subtotals each get a connect-formatted currency
 * column, and the in-stock and shipping dates each get a formatted time column. The caller
 * receives the same result set object it passed in.
 */
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails
{
    /// <summary>
    /// Transformer for the product lines for a shopping cart
    /// </summary>
    public class CartLinesTransformer : CommerceTransformer
    {
        #region Public Methods and Operators

        /// <summary>
        /// Transforms the specified result set.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <returns>
        /// The object list
        /// </returns>
        public override object Transform(ResultSet<System.Data.DataTable> resultSet)
        {
            base.Transform(resultSet);

            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.LineTotal.Name, ReportConstants.TransformColumns.FormattedLineTotal);
           
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.AllowanceSubtotal.Name, ReportConstants.TransformColumns.FormattedAllowanceSubtotal);
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.ChargeSubtotal.Name, ReportConstants.TransformColumns.FormattedChargeSubtotal);

            // Dates here go through the commerce-specific CommerceAddFormattedTime helper rather
            // than the plain AddFormattedTime that the order details transformer uses.
            ResultSetExtender.CommerceAddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.InStockDate.Name, ReportConstants.TransformColumns.FormattedInStockDate);
            ResultSetExtender.CommerceAddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.ShippingDate.Name, ReportConstants.TransformColumns.FormattedShippingDate);

            return resultSet;
        }

        #endregion
    }
}
