/*
 * Adds display-ready columns to a cart adjustments report result. After the base transformer runs,
 * it derives a formatted currency column from the amount column and a formatted percentage column
 * from the percentage column.
 */
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails
{
    public class CartAdjustmentsTransformer : CommerceTransformer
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

            ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.Amount.ToString(), ReportConstants.TransformColumns.FormattedAmount);

            ResultSetExtender.AddFormattedPercentage(resultSet, ReportConstants.ClientReportSchemaColumns.Percentage.ToString(), ReportConstants.TransformColumns.FormattedPercentage);

            // Returns the same result set instance it was given, now carrying the two extra
            // columns.
            return resultSet;
        }

        #endregion
    }
}
