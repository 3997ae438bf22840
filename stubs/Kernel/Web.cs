// Stand-in for the host platform's web application class: runs the initialize pipeline when the site starts.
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
    }
}
