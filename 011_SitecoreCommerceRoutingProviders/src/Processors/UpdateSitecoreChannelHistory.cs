/*
 * Writes the current endpoint's sync state back to its Sitecore item through the resolved web API
 * endpoint. The item ID and sync token come from the context's current endpoint. LastSynchronized
 * is local time in compact form, with a literal T between date and time.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Services.Core.Model;   
    using System;
    using System.Globalization;

    public class UpdateSitecoreChannelHistory : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            var rootCommerceEndpoint = routeContext.CurrentEndpoint;

            var commerceEndpoint = routeContext.ResolveToEndpoint().AsWebApi(routeContext);
            
            var model = new ItemModel
            {
                {"ItemID", rootCommerceEndpoint.SitecoreItemId},
                {"LastSynchronized",DateTime.Now.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture)},
                {"SyncToken", rootCommerceEndpoint.SyncToken}
            };

            commerceEndpoint.ExecuteUpdate(model, routeContext);
        }
    }
}
