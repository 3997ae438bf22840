/*
 * Runs the base commerce transform on the popular-products result set. It then has
 * ResultSetExtender add a recency value based on Date and a formatted-currency column from Price.
 */
using System.Data;
using Sitecore.Cintel.Commons;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts
{
  public class PopularProductsTransformer : CommerceTransformer
  {
    public override object Transform(ResultSet<DataTable> resultSet)
    {
      base.Transform(resultSet);

      ResultSetExtender.AddRecency(resultSet, ReportConstants.ClientReportSchemaColumns.Date.ToString());
      ResultSetExtender.AddConnectFormattedCurrency(resultSet, ReportConstants.ClientReportSchemaColumns.Price.ToString(), ReportConstants.TransformColumns.FormattedPrice);
      return resultSet;
    }
  }
}
