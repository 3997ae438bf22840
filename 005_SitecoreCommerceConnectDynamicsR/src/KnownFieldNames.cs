namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the KnowFieldNames.</summary>
  public static class KnownFieldNames
  {
    /// <summary>Defines the Channel ID.</summary>
    public const string ChannelId = "ChannelId";

    /// <summary>Defines the default currency.</summary>
    public const string DefaultCurrency = "Default Currency";
    /// <summary>
    /// Matched as an exact string, like the others here, including the space in "Default Currency".
    /// </summary>
    public const string Catalogs = "Catalogs";
  }
}
