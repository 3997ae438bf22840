// Stand-in for the host platform's default controller route: an initialize processor that maps api/{controller}/{action}.
using System.Web.Mvc;
using System.Web.Routing;
using Sitecore.Pipelines;

namespace Sitecore.Web
{
    /// <summary>
    /// Reaches the action of any MVC controller in the site's bin as /api/&lt;Controller&gt;/&lt;Action&gt;.
    /// </summary>
    public class RegisterDefaultRoute
    {
        public void Process(PipelineArgs args)
        {
            RouteTable.Routes.MapRoute("DefaultControllerRoute", "api/{controller}/{action}");
        }
    }
}
