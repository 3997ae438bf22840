namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Web.Mvc;
  using CommerceServer.Core.Catalog;
  using Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Search;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Speak.Applications;

  /// <summary>
  /// Defines the BreadcrumbToken class.
  /// </summary>
  public class BreadcrumbToken
  {
    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>
    /// The display name.
    /// </value>
    public string DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the path.
    /// </summary>
    /// <value>
    /// The path.
    /// </value>
    public string Path { get; set; }
  }
}
