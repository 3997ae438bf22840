/*
 * Registers three MVC routes under the merchandising shell path when a Sitecore pipeline calls
 * Process, matching URLs with a controller, a controller and action, or all three with an id.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
    using System.Web.Mvc;
    using System.Web.Routing;
    using global::Sitecore.Pipelines;

    public class RegisterMerchandisingRoutes
    {
        public virtual void Process(PipelineArgs args)
        {
            // Only this route gives a default, sending a bare controller URL to Index.
            RouteCollectionExtensions.MapRoute(RouteTable.Routes, "MerchManagerRouteController", "sitecore/shell/commerce/merchandising/{controller}", new { action = "Index" });
            RouteCollectionExtensions.MapRoute(RouteTable.Routes, "MerchManagerRouteControllerAction", "sitecore/shell/commerce/merchandising/{controller}/{action}");
            RouteCollectionExtensions.MapRoute(RouteTable.Routes, "MerchManagerRouteControllerActionId", "sitecore/shell/commerce/merchandising/{controller}/{action}/{id}");
        }
    }
}
