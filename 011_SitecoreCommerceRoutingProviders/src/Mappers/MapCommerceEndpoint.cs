/*
 * Builds a commerce endpoint from an item model by loading the provider named in its Provider
 * field and having that provider load the item.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers
{
  using System;
  using System.Globalization;
  using Sitecore.Services.Core.Model;
  using Sitecore.Data;
  using Sitecore.Commerce.Common;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Endpoints;
  using Sitecore.Commerce.Routing.Exceptions;

  public static class MapCommerceEndpoint
  {
    public static CommerceEndpoint MapToEndpoint(RouteContext routeContext, ItemModel item)
    {
      try
      {
        var providerInformation = MapLib.FieldValue(item, "Provider");

        if (string.IsNullOrEmpty(providerInformation))
        {
          throw new EmptyProviderRequestedException(routeContext);
        }

        // Expects "type name,assembly name"; without a comma the index below throws, which the
        // general catch logs and rethrows.
        var providerData = providerInformation.Split(",".ToCharArray());
        var myTypeName = providerData[0];
        var assemblyName = providerData[1];
        var provider = TypeLoader.GetInstance(assemblyName, myTypeName) as BaseProvider;

        if (provider == null)
        {
          routeContext.Tracking.LogWarning(string.Format(CultureInfo.InvariantCulture, "Could not load provider {0}", providerInformation));
          return null;
        }
        
        provider.RouteContext = routeContext;
        var commerceEndpoint = provider.Load(item) as CommerceEndpoint;

        // A failed provider load only logs a warning, but this case logs an exception; both return
        // null to the caller.
        if (commerceEndpoint == null)
        {
          routeContext.Tracking.LogException(new InvalidEndpointRequestedException("Provider is not found for the " + item["ItemName"]));
          return null;
        }

        commerceEndpoint.SitecoreItemId = item["ItemID"] as string;

        return commerceEndpoint;
      }
      catch (EmptyProviderRequestedException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // Logs with the correlation id, then rethrows with the original stack trace.
        routeContext.Tracking.LogException(routeContext.CorrelationId, ex);
        throw;
      }
    }
  }
}
