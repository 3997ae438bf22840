// Stand-in for the host platform's web application class and web helpers: runs the initialize pipeline when the
// site starts, signs the request's user in from the login cookie, and serves the host's login and shell page.
using System.Web;
using Sitecore.Pipelines;

namespace Sitecore.Web
{
    public class Application : HttpApplication
    {
        protected void Application_Start()
        {
            CorePipeline.Run("initialize", new PipelineArgs());
        }

        protected void Application_AuthenticateRequest()
        {
            ShellLogin.Authenticate(this.Context);
        }

        protected void Application_PostAuthenticateRequest()
        {
            if (ShellLogin.Serve(this.Context))
                this.CompleteRequest();
        }
    }

    public static class WebUtil
    {
        /// <summary>
        /// The posted form value of that name, else the query string's; null when neither has it.
        /// </summary>
        public static string GetFormValue(string fieldName)
        {
            var request = HttpContext.Current.Request;
            return request.Form[fieldName] ?? request.QueryString[fieldName];
        }
    }
}
