namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.MissedOpportunities
{

  /// <summary>
  /// The missed opportunities transformer.
  /// </summary>
  public class MissedOpportunitiesTransformer : CommerceTransformer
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
      // Adds a display column for the last-accessed time after the base transform has run.
      base.Transform(resultSet);
      resultSet.AddFormattedTime(ReportConstants.ClientReportSchemaColumns.LastAccessed.Name, ReportConstants.TransformColumns.FormattedLastAccessed);

      return resultSet;
    }
  }
}
