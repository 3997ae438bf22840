/*
 * Runs the base commerce transform on the order-outcomes result set. It then has ResultSetExtender
 * add a formatted-date column from Date and a formatted-currency column from OrderTotal, and
 * returns the same object.
 */
using System.Data;
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.OrderOutcomes
{
  public class OrderOutcomesTransformer : CommerceTransformer
  {
    public override object Transform(ResultSet<DataTable> resultSet)
    {
      base.Transform(resultSet);

      ResultSetExtender.AddFormattedTime(resultSet, ReportConstants.ClientReportSchemaColumns.Date.Name, ReportConstants.TransformColumns.FormattedDate);
      ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.OrderTotal.Name, ReportConstants.TransformColumns.FormattedOrderTotal);

      return resultSet;
    }
  }
}
