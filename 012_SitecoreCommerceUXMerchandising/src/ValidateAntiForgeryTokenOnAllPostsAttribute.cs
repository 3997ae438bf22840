/*
 * An authorization filter for whole controllers. It turns away users the Sitecore context does not
 * see as authenticated, and checks anti-forgery tokens on POST requests. Ajax posts are checked
 * against the anti-forgery cookie plus an X-RequestVerificationToken header. Other posts go
 * through the standard MVC attribute. GET and other methods from authenticated users pass with no
 * token check.
 */
using System;
using System.Net;
using System.Web.Helpers;
using System.Web.Mvc;

namespace Sitecore.Commerce.UX.Merchandising
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ValidateAntiForgeryTokenOnAllPostsAttribute : AuthorizeAttribute
  {
    public override void OnAuthorization(AuthorizationContext filterContext)
    {
      var request = filterContext.HttpContext.Request;
      if (!Context.User.IsAuthenticated)
      {
        // Ending the response sends the 401 at once. Setting Result as well stops MVC from running
        // the action.
        filterContext.HttpContext.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
        filterContext.HttpContext.Response.End();
        filterContext.Result = new HttpStatusCodeResult((int)HttpStatusCode.Found);
      }
      else if (request.HttpMethod == "POST")
      {
        if (request.IsAjaxRequest())
        {
          var cookieValue = request.Cookies[AntiForgeryConfig.CookieName];
          var cookie = cookieValue != null ? cookieValue.Value : null;
          // A missing cookie passes null. AntiForgery.Validate throws when the tokens are missing
          // or don't match, which blocks the request.
          AntiForgery.Validate(cookie, request.Headers["X-RequestVerificationToken"]);
        }
        else
        {
          // A new standard attribute is built per request to check the form token field against
          // the cookie.
          new System.Web.Mvc.ValidateAntiForgeryTokenAttribute().OnAuthorization(filterContext);
        }
      }
    }
  }
}
