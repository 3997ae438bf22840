/*
 * Fetches or creates the Sitecore context attached to a route context, and narrows a generic
 * endpoint to the LanvaRa endpoint type.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa
{
  using System.Linq;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Endpoints;
  using Sitecore.Commerce.Routing.Exceptions;
  using Sitecore.Commerce.Routing.Providers.LanvaRa.Contexts;
  using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

  public static class Extensions
  {
    public static RouteContextSitecore SitecoreContext(this RouteContext routeContext)
    {
      // The context is added on first use, so later calls get the same instance; if several exist,
      // the first one wins.
      if (!routeContext.ExtensionContexts.OfType<RouteContextSitecore>().Any())
      {
        var extensionContext = new RouteContextSitecore();
        routeContext.ExtensionContexts.Add(extensionContext);
      }

      return routeContext.ExtensionContexts.OfType<RouteContextSitecore>().First();
    }

    public static EndpointLanvaRa AsWebApi(this CommerceEndpoint endpoint, RouteContext routeContext)
    {
      var webApiEndpoint = endpoint as EndpointLanvaRa;

      // A null endpoint also lands here, since the cast yields null.
      if (webApiEndpoint == null)
      {
        throw new InvalidEndpointRequestedException(routeContext, "EndpointLanvaRa", endpoint);
      }

      return webApiEndpoint;
    }
  }
}
