// Stand-in for the host platform's sign-in and shell page: POST /sitecore/login (form username, password) checks the
// account in the host config and keeps the user in an encrypted cookie; GET /sitecore/shell gives the signed-in client
// the anti-forgery pair (cookie and form token) that shell pages give their scripts.
using System;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Helpers;
using System.Web.Security;
using Sitecore.Security.Accounts;

namespace Sitecore.Web
{
    public static class ShellLogin
    {
        public const string CookieName = ".ASPXAUTH";

        /// <summary>
        /// Makes the user of a valid login cookie the request's user, for ASP.NET and for the host's context.
        /// </summary>
        internal static void Authenticate(HttpContext context)
        {
            var cookie = context.Request.Cookies[CookieName];
            FormsAuthenticationTicket ticket = null;
            try
            {
                ticket = cookie == null || string.IsNullOrEmpty(cookie.Value) ? null : FormsAuthentication.Decrypt(cookie.Value);
            }
            catch (Exception)
            {
                // A cookie this host did not write signs nobody in.
            }

            if (ticket == null || ticket.Expired)
                return;
            context.User = new GenericPrincipal(new FormsIdentity(ticket), new string[0]);
            Thread.CurrentPrincipal = context.User;
            Context.User = User.FromName(ticket.Name, true);
        }

        /// <summary>
        /// Answers the login and the shell page; false for every other request.
        /// </summary>
        internal static bool Serve(HttpContext context)
        {
            var path = context.Request.Path.TrimEnd('/');
            if (path.Equals("/sitecore/login", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
            {
                Login(context);
                return true;
            }

            if (path.Equals("/sitecore/shell", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "GET")
            {
                ShellPage(context);
                return true;
            }

            return false;
        }

        private static void Login(HttpContext context)
        {
            var user = User.FromName(context.Request.Form["username"] ?? string.Empty, true);
            var account = user.Account;
            if (account == null || account.GetAttribute("password") != context.Request.Form["password"])
            {
                context.Response.StatusCode = 401;
                context.Response.Write("Unknown user name or password.");
                return;
            }

            var ticket = new FormsAuthenticationTicket(1, user.Name, DateTime.Now, DateTime.Now.AddHours(8), false, string.Empty);
            context.Response.Cookies.Add(new HttpCookie(CookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = "/" });
            context.Response.Write("Signed in as " + user.Name + ".");
        }

        private static void ShellPage(HttpContext context)
        {
            if (!Context.User.IsAuthenticated)
            {
                context.Response.StatusCode = 401;
                context.Response.Write("Sign in at /sitecore/login first.");
                return;
            }

            context.Response.ContentType = "text/html";
            context.Response.Write("<!DOCTYPE html><html><head><title>Shell</title></head><body><form>" + AntiForgery.GetHtml() + "</form></body></html>");
        }
    }
}
