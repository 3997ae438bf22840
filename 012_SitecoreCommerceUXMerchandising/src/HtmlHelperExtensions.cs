namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Web.Mvc;
  using Sitecore.Diagnostics;

  /// <summary>
  /// Defines the HtmlHelperExtensions class, which registers extensions that are CommerceServer specific for the MVC view engine.
  /// </summary>
  public static class HtmlHelperExtensions
  {
    /// <summary>
    /// Entry point for Commerce-specific view helpers, used in Razor as Html.Commerce().
    /// </summary>
    public static CommerceViewExtensions Commerce(this HtmlHelper htmlHelper)
    {
      Assert.ArgumentNotNull(htmlHelper, "htmlHelper");
      return new CommerceViewExtensions(htmlHelper);
    }
  }
}
