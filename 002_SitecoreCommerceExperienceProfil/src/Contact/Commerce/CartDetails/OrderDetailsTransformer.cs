/*
 * Adds formatted display columns to the order details report result. After the base transformer
 * runs, the cart subtotal, shipping cost, VAT, savings and cart total each gain a
 * connect-formatted currency column, and the cart date gains a formatted time column. The same
 * result set is then returned.
 */
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails
{
    public class OrderDetailsTransformer : CommerceTransformer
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

            // The source column names used here (CartSubtotal, ShippingCost, CartDate, Vat,
            // Savings, CartTotal) are among the columns ConstructCartDetailsTable adds, so
            // renaming one there means renaming it here too.
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.CartSubtotal.Name, ReportConstants.TransformColumns.FormattedCartSubtotal);
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.ShippingCost.Name, ReportConstants.TransformColumns.FormattedShippingCost);

            // Unlike the cart lines transformer, the cart date uses the general AddFormattedTime
            // helper rather than CommerceAddFormattedTime.
            ResultSetExtender.AddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.CartDate.Name, ReportConstants.TransformColumns.FormattedCartDate);
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.Vat.Name, ReportConstants.TransformColumns.FormattedVat);
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.Savings.Name, ReportConstants.TransformColumns.FormattedSavings);
            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.CartTotal.Name, ReportConstants.TransformColumns.FormattedCartTotal);

            return resultSet;
        }

        #endregion
    }
}
