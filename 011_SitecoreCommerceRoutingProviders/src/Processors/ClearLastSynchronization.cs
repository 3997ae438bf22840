namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
  using System;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Processors;
  using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

  /// <summary>
  /// This resets the last synchronization timestamp and the sync token of the current endpoint.
  /// </summary>
  public class ClearLastSynchronization : BaseProcessor
  {
    public override void Process(RouteContext routeContext)
    {
      var endpoint = routeContext.CurrentRoute.CurrentRouteStep.ResolveToEndpoint(routeContext).AsWebApi(routeContext);

      // The stored Last Synchronized field is reset first, then the in-memory copy, so both agree.
      endpoint.SetRequestLastRun(endpoint.SitecoreItemId, "Last Synchronized", DateTime.MinValue);

      endpoint.LastSynchronized = DateTime.MinValue;
      // An empty token means the next synchronization starts without a previous token.
      endpoint.SyncToken = string.Empty;
    }
  }
}
