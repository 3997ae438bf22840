/*
 * Adds display columns to the commerce overview result set after the base CommerceTransformer has
 * run. The first and last order and cart dates each get a formatted-time column. The order and
 * cart totals and averages each get a currency-formatted column. Transaction frequency gets a
 * duration column. Each call reads one source column by its schema name and writes to a separate
 * transform column, so the source and target names must stay paired.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.Overview
{

  /// <summary>
  /// The overview transformer.
  /// </summary>
  public class OverviewTransformer : CommerceTransformer
  {
    /// <summary>
    /// The transform.
    /// </summary>
    /// <param name="resultSet">
    /// The result set.
    /// </param>
    /// <returns>
    /// The transformed result set <see cref="object"/>.
    /// </returns>
    public override object Transform(Sitecore.Cintel.Commons.ResultSet<System.Data.DataTable> resultSet)
    {
      // The base transform runs first, so the formatting calls below work on the result set as it
      // leaves it.
      base.Transform(resultSet);

      resultSet.AddFormattedTime(ReportConstants.ClientReportSchemaColumns.DateOfFirstOrder.Name, ReportConstants.TransformColumns.FormattedDateOfFirstOrder);
      resultSet.AddFormattedTime(ReportConstants.ClientReportSchemaColumns.DateOfFirstCart.Name, ReportConstants.TransformColumns.FormattedDateOfFirstCart);
      resultSet.AddFormattedTime(ReportConstants.ClientReportSchemaColumns.DateOfLastOrder.Name, ReportConstants.TransformColumns.FormattedDateOfLastOrder);
      resultSet.AddFormattedTime(ReportConstants.ClientReportSchemaColumns.DateOfLastCart.Name, ReportConstants.TransformColumns.FormattedDateOfLastCart);

      resultSet.AddConnectFormattedCurrency(ReportConstants.ClientReportSchemaColumns.TotalOrderAmount.Name, ReportConstants.TransformColumns.FormattedTotalOrderAmount);
      resultSet.AddConnectFormattedCurrency(ReportConstants.ClientReportSchemaColumns.TotalCartAmount.Name, ReportConstants.TransformColumns.FormattedTotalCartAmount);
      resultSet.AddConnectFormattedCurrency(ReportConstants.ClientReportSchemaColumns.AverageOrderTotal.Name, ReportConstants.TransformColumns.FormattedAverageOrderTotal);
      resultSet.AddConnectFormattedCurrency(ReportConstants.ClientReportSchemaColumns.AverageCartTotal.Name, ReportConstants.TransformColumns.FormattedAverageCartTotal);

      // FrequencyOfTransactions is treated as a count of seconds and rendered as a duration.
      resultSet.AddDurationFromSeconds(ReportConstants.ClientReportSchemaColumns.FrequencyOfTransactions.Name, ReportConstants.TransformColumns.FormattedFrequencyOfTransactions);

      return resultSet;
    }
  }
}
