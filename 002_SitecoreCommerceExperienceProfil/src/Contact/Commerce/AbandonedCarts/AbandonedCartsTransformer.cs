/*
 * Runs the base commerce transform on the abandoned-carts result set. It then asks
 * ResultSetExtender to add a formatted-date column from Date and a formatted-currency column from
 * CartTotal, and returns the same object it received.
 */
using System.Data;
using Sitecore.Cintel.Commons;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Metrics;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.AbandonedCarts
{
  public class AbandonedCartsTransformer : CommerceTransformer
  {
    public override object Transform(ResultSet<DataTable> resultSet)
    {
      base.Transform(resultSet);
      ResultSetExtender.AddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.Date.ToString(), ReportConstants.TransformColumns.FormattedDate);
      ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.CartTotal.ToString(), ReportConstants.TransformColumns.FormattedCartTotal);

      return resultSet;
    }
  }
}
