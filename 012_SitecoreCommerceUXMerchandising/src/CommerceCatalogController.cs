namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Web.Mvc;
  using Sitecore.Commerce.Connect.CommerceServer.Search;
  using Sitecore.Data;

  /// <summary>
  /// Defines the CommerceCatalogController controller.
  /// </summary>
  public class CommerceCatalogController : CommerceCatalogBaseController
  {
      // No changes to base implementation
  }
}
