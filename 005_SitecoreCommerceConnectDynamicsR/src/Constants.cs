namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the Constants.</summary>
  public static class Constants
  {
    /// <summary>Defines the required license.</summary>
    internal static class Licenses
    {
      /// <summary>Defines the name of a license for DynamicsConnect. </summary>
      public const string DynamicsConnectLicenseName = "Sitecore.Commerce.Dynamics.Integrated";
    }
  }
}
