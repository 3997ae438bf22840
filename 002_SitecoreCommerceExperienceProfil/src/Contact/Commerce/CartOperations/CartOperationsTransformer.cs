/*
 * Runs the base commerce transform on the cart-operations result set. It then has
 * ResultSetExtender add a formatted-currency column derived from Price and a formatted-date column
 * derived from Date, and returns the same object.
 */
using System.Data;
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartOperations
{
  public class CartOperationsTransformer : CommerceTransformer
  {
    public override object Transform(ResultSet<DataTable> resultSet)
    {
      base.Transform(resultSet);
      ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.Price.ToString(), ReportConstants.TransformColumns.FormattedPrice);
      ResultSetExtender.AddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.Date.ToString(), ReportConstants.TransformColumns.FormattedDate);

      return resultSet;
    }
  }
}
