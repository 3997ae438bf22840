namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
  /// <summary>Defines the CookieConstants.</summary>
    public static class CookieConstants
  {
    /// <summary>The cookie name for signed-in shopping cart token. </summary>
    public static readonly string SignedInShoppingCartToken = "sisct";

    /// <summary>The cookie name for anonymous shopping cart token.</summary>
    public static readonly string AnonymousShoppingCartToken = "sct";

    /// <summary>The customer ID.</summary>
    public static readonly string CustomerIdToken = "cid";
  }
}
