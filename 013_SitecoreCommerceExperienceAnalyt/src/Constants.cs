namespace Sitecore.Commerce.ExperienceAnalytics
{
  using System.Diagnostics.CodeAnalysis;
  using Sitecore.Data;

  /// <summary>
  /// The common analytics data constants.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// Represents Key constants.
    /// </summary>
    public static class Keys
    {
      /// <summary>
      /// The missing value key.
      /// </summary>
      public static readonly string Missing = "missing";
    }

    /// <summary>
    /// Text IDs.
    /// </summary>
    public static class TextIds
    {
      /// <summary>
      /// The Ascending Text ID.
      /// </summary>
      public static readonly ID Ascending = new ID("{58DA284C-E0B1-4180-B987-9D2526B292CF}");

      /// <summary>
      /// The Descending Text ID.
      /// </summary>
      public static readonly ID Descending = new ID("{C0705668-70B7-4D05-9385-D2742EC0F6F3}");
    }

    /// <summary>
    /// The known settings.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
    public static class KnownSettings
    {
      /// <summary>
      /// The reporting currency code setting.
      /// </summary>
      public static readonly string ReportingCurrency = "Commerce.ExperienceAnalytics.ReportingCurrencyCode";

    }
  }
}
