using System;
using System.Linq;
using System.Web;
using Sitecore.Rules;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
  /// <summary>Defines the cookie manager.</summary>
  public static class CookieManager
  {
    /// <summary>
    /// 30 days expressed in minutes (43200), because callers add it with AddMinutes.
    /// </summary>
    private static readonly double SessionTokenCookieMinutesUntilExpiration = TimeSpan.FromDays(30).TotalMinutes;

    /// <summary>
    /// Both cookies get the same 30-day expiry. isSecure is false so the expiry is applied, and the
    /// five-argument overload makes them HttpOnly.
    /// </summary>
    public static void SetResponseCookies(bool isAnonymous, string shoppingCartId, string customerId)
    {
      var cartCookieName = GetCartCookieName(isAnonymous);
      var customerIdCookieName = CookieConstants.CustomerIdToken;
      SetResponseCookieValue(HttpContext.Current, cartCookieName, shoppingCartId, DateTime.Now.AddMinutes(SessionTokenCookieMinutesUntilExpiration), false);
      SetResponseCookieValue(HttpContext.Current, customerIdCookieName, customerId, DateTime.Now.AddMinutes(SessionTokenCookieMinutesUntilExpiration), false);
    }

    /// <summary>
    /// Only the two cart cookies are cleared; the customer ID cookie is left as it is.
    /// </summary>
    public static void ClearResponseCookies()
    {
      // We need to clear cookies for both cases - authenticated and non-authenticated
      // This could happen when anonymous user logs in or authenticated user logs out
      DeleteCookie(HttpContext.Current, CookieConstants.AnonymousShoppingCartToken);
      DeleteCookie(HttpContext.Current, CookieConstants.SignedInShoppingCartToken);
    }

    public static string GetCartCookieName(bool isAnonymous)
    {
      var cartCookieName = isAnonymous ? CookieConstants.AnonymousShoppingCartToken : CookieConstants.SignedInShoppingCartToken;
      return cartCookieName;
    }

    /// <summary>
    /// Picks the cookie name the same way as GetCartCookieName, so the two must stay in step.
    /// </summary>
    public static string GetCartCookieValue(bool isAnonymous)
    {
      var cartCookieName = isAnonymous ? CookieConstants.AnonymousShoppingCartToken : CookieConstants.SignedInShoppingCartToken;
      var cookieValue = GetRequestCookieValue(HttpContext.Current, cartCookieName);
      return cookieValue;
    }

    /// <summary>Sets the cookie value in the Respond HTTP context.</summary>
    /// <param name="context">The HTTP context.</param>
    /// <param name="cookieName">Name of the cookie to find and set the value for.</param>
    /// <param name="cookieValue">The cookie's new value.</param>
    /// <param name="expiry">The new cookie expiry timestamp.</param>
    /// <param name="isSecure">
    /// Optional flag may be used when enabling secure cookies. This option can only be set for HTTPS. It is a good practice
    ///  to use for sensitive cookies.
    /// </param>
    /// <param name="isHttpOnly">
    /// Optional flag will disable access to this cookie for scripts an all client-end logic. This is an important practice
    /// that prevents client code execution on compromised sites by scripting invalidation.
    /// </param>
    public static void SetResponseCookieValue(HttpContext context, string cookieName, string cookieValue, DateTime expiry, bool isSecure, bool isHttpOnly)
    {
      // Does nothing when there is no HTTP context or the name is blank.
      if (string.IsNullOrWhiteSpace(cookieName) || context == null)
      {
        return;
      }

      SetCookieValue(context.Response.Cookies, cookieName, cookieValue, expiry, isSecure, isHttpOnly);
    }

    /// <summary>Sets the cookie value in the Respond HTTP context.</summary>
    /// <param name="context">The HTTP context.</param>
    /// <param name="cookieName">The cookie name.</param>
    /// <param name="cookieValue">The cookie's new value.</param>
    /// <param name="expiry">The new cookie expiry timestamp.</param>
    /// <param name="isSecure">
    /// Optional flag may be used when enabling secure cookies. This option can only be set for HTTPS. It is a good practice
    ///  to use for sensitive cookies.
    /// </param>
    public static void SetResponseCookieValue(HttpContext context, string cookieName, string cookieValue, DateTime expiry, bool isSecure)
    {
      // HttpOnly is always true through this overload.
      SetResponseCookieValue(context, cookieName, cookieValue, expiry, isSecure, true);
    }

    /// <summary>Sets the cookie value in the Respond HTTP context that will be deleted from the browser.</summary>
    /// <param name="context">The HTTP context.</param>
    /// <param name="cookieName">Name of the cookie to find and set the value for.</param>
    public static void DeleteCookie(
      HttpContext context,
      string cookieName)
    {
      if (string.IsNullOrWhiteSpace(cookieName) || context == null)
      {
        return;
      }

      // An expired cookie is only written when the browser sent one with this name; otherwise
      // nothing is written.
      var cookie = context.Request.Cookies[cookieName];

      if (cookie != null)
      {
        // Browsers drop a cookie whose expiry is in the past. The path "/" matches the HttpCookie
        // default used when these cookies are set.
        context.Response.Cookies.Set(new HttpCookie(cookieName)
        {
          Path = "/",
          Value = string.Empty,
          Expires = DateTime.Now.AddYears(-1)
        });
      }
    }

    /// <summary>Returns the cookie value from a Request object.</summary>
    /// <param name="context">The HTTP context.</param>
    /// <param name="cookieName">The name of cookie to find.</param>
    /// <returns>The cookie value.</returns>
    public static string GetRequestCookieValue(
      HttpContext context,
      string cookieName)
    {
      // Returns null for a missing context, a blank name, or a cookie that is absent.
      return context != null && !string.IsNullOrWhiteSpace(cookieName) ? GetCookieValue(context.Request.Cookies, cookieName) : null;
    }

    /// <summary>Sets the cookie value beased on HTTP cookie collection.</summary>
    /// <param name="collection">The collection for setting the value.</param>
    /// <param name="cookieName">The name of cookie to set the value for.</param>
    /// <param name="cookieValue">The cookie's new value.</param>
    /// <param name="expiry">The new cookie expiry timestamp.</param>
    /// <param name="isSecure">
    /// Optional flag may be used when enabling secure cookies. This option can only be set for HTTPS. It is a good practice
    ///  to use for sensitive cookies.
    /// </param>
    /// <param name="isHttpOnly">
    /// Optional flag will disable access to this cookie for scripts an all client-end logic. This is an important practice
    /// that prevents client code execution on compromised sites by scripting invalidation.
    /// </param>
    private static void SetCookieValue(
      HttpCookieCollection collection,
      string cookieName,
      string cookieValue,
      DateTime expiry,
      bool isSecure,
      bool isHttpOnly)
    {
      if (collection == null)
      {
        return;
      }

      var cookie = new HttpCookie(cookieName)
      {
        Value = cookieValue,
        Secure = isSecure,
        HttpOnly = isHttpOnly
      };
      // Secure cookies get no expiry, so they end with the browser session. Non-secure ones
      // persist until the expiry passed in.
      if (!isSecure)
      {
        cookie.Expires = expiry;
      }

      // Set replaces any cookie of the same name already in the collection instead of adding a
      // duplicate.
      collection.Set(cookie);
    }

    /// <summary>Returns the cookie value based on HTTP cookie collection.</summary>
    /// <param name="collection">The collection for which to find a value.</param>
    /// <param name="cookieName">The name of the cookie to find.</param>
    /// <returns>The cookie value.</returns>
    private static string GetCookieValue(HttpCookieCollection collection, string cookieName)
    {
      if (collection == null)
      {
        return null;
      }

      var cookie = collection[cookieName];
      return cookie?.Value;
    }
  }
}
