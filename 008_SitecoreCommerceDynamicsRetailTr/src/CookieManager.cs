namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Web;

    /// <summary>
    /// Handles all the cookie manipulation related operations.
    /// </summary>
    public static class CookieManager
    {
        /// <summary>
        /// The presence of these cookies in the request decides, through
        /// IsSessionOnlyCookieEnabled, whether an expiry is written.
        /// </summary>
        private const string MSAXCCCookieName = "MSAXSCC";
        private const string MSAXPCCCookieName = "MSAXPCC";

        /// <summary>
        /// Gets the request cookie value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <returns>The cookie value returned from cookie manipulation.</returns>
        public static string GetRequestCookieValue(HttpContext context, string cookieName)
        {
            // Every failure is rethrown as CookieException with the original message and inner
            // exception, so callers only need to catch one type.
            try
            {
                // A missing context, request or name returns null, just as an absent cookie does,
                // rather than throwing.
                if (context == null || context.Request == null || string.IsNullOrWhiteSpace(cookieName))
                {
                    return null;
                }

                return CookieManager.GetCookieValue(context.Request.Cookies, cookieName);
            }
            catch (Exception exception)
            {
                throw new CookieException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Sets the response cookie value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <param name="cookieValue">The cookie value.</param>
        /// <param name="expiry">The expiry.</param>
        /// <param name="isSecure">if set to <c>true</c> [is secure].</param>
        /// <param name="isHttpOnly">if set to <c>true</c> [is HTTP only].</param>
        public static void SetResponseCookieValue(HttpContext context, string cookieName, string cookieValue, DateTime expiry, bool isSecure, bool isHttpOnly)
        {
            try
            {
                // The name is checked before the context, so a blank name throws (wrapped) even
                // when there is no response. A null context or response silently writes nothing.
                if (string.IsNullOrWhiteSpace(cookieName))
                {
                    throw new ArgumentException("The cookie name cannot be null or contain white space only.");
                }

                if (context != null && context.Response != null)
                {
                    CookieManager.SetCookieValue(context.Response.Cookies, cookieName, cookieValue, expiry, isSecure, isHttpOnly);
                }
            }
            catch (Exception exception)
            {
                throw new CookieException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Sets the response cookie value.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <param name="cookieValue">The cookie value.</param>
        /// <param name="expiry">The expiry.</param>
        /// <param name="isSecure">if set to <c>true</c> [is secure].</param>
        public static void SetResponseCookieValue(HttpContext context, string cookieName, string cookieValue, DateTime expiry, bool isSecure)
        {
            // This overload always marks the cookie HttpOnly.
            CookieManager.SetResponseCookieValue(context, cookieName, cookieValue, expiry, isSecure, true);
        }

        /// <summary>
        /// Deletes the cookie.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        public static void DeleteCookie(HttpContext context, string cookieName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(cookieName))
                {
                    throw new ArgumentException("The cookie name cannot be null or contain white space only.");
                }

                // A deletion is only sent when the request carried the cookie.
                if (context != null && context.Response != null && context.Request.Cookies[cookieName] != null)
                {
                    // The browser drops the cookie because it is overwritten with an empty value,
                    // root path and an expiry one year in the past.
                    HttpCookie httpCookie = new HttpCookie(cookieName)
                    {
                        Path = "/",
                        Value = string.Empty,
                        Expires = DateTime.Now.AddYears(-1)
                    };
                    context.Response.Cookies.Set(httpCookie);
                }
            }
            catch (Exception exception)
            {
                throw new CookieException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Reads HttpContext.Current, not a passed context. Returns true only when MSAXSCC is
        /// present and MSAXPCC is absent.
        /// </summary>
        private static bool IsSessionOnlyCookieEnabled()
        {
            bool cookieEnabled = false;
            bool persistCookieEnabled = false;
            foreach (string key in HttpContext.Current.Request.Cookies.AllKeys)
            {          
                // XOR toggles on each match, so a name that appears an even number of times counts
                // as absent.
                cookieEnabled ^= key.Equals(MSAXCCCookieName, StringComparison.Ordinal);
                persistCookieEnabled ^= key.Equals(MSAXPCCCookieName, StringComparison.Ordinal);
                // Once both are seen the result is false, so scanning stops.
                if (cookieEnabled && persistCookieEnabled)
                {
                    break;
                }
            }

            return cookieEnabled && !persistCookieEnabled;
        }

        /// <summary>
        /// Gets the cookie value.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <returns>The cookie value.</returns>
        private static string GetCookieValue(HttpCookieCollection collection, string cookieName)
        {
            if (collection != null)
            {
                // The indexer returns null for an absent name, which becomes a null value.
                HttpCookie httpCookie = collection[cookieName];
                if (httpCookie != null)
                {
                    return httpCookie.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the cookie value.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <param name="cookieValue">The cookie value.</param>
        /// <param name="expiry">The expiry.</param>
        /// <param name="isSecure">if set to <c>true</c> [is secure].</param>
        /// <param name="isHttpOnly">if set to <c>true</c> [is HTTP only].</param>
        private static void SetCookieValue(HttpCookieCollection collection, string cookieName, string cookieValue, DateTime expiry, bool isSecure, bool isHttpOnly)
        {
            if (collection != null)
            {
                HttpCookie httpCookie = new HttpCookie(cookieName)
                {
                    Value = cookieValue,
                    Secure = isSecure,
                    HttpOnly = isHttpOnly
                };

                // An expiry is set only when session-only mode is off and the cookie is not
                // secure. Otherwise the cookie has no Expires and ends with the browser session.
                if (!IsSessionOnlyCookieEnabled())
				{
					if (!isSecure)
					{
						httpCookie.Expires = expiry;
                    }
				}

				// Set replaces any cookie of the same name already in the collection.
				collection.Set(httpCookie);
			}
        }
    }
}
