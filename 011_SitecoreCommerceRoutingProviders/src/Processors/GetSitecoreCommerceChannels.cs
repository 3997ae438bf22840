/*
 * Loads the commerce channels from the LanvaRa endpoint and adds the enabled ones to the route's
 * Sitecore context for later processors.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using System.Linq;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    
    /// <summary>
    /// GetSitecoreCommerceChannels
    /// </summary>
    public class GetSitecoreCommerceChannels : BaseProcessor
    {
        /// <summary>
        /// Process
        /// </summary>
        /// <param name="routeContext">routeContext</param>
        public override void Process(RouteContext routeContext)
        {
            EndpointLanvaRa endpoint = routeContext.ResolveEndpoint<EndpointLanvaRa>(routeContext);

            var channels = endpoint.CommerceChannels(routeContext);

            // Disabled channels are skipped. Enabled ones are appended without checking for
            // duplicates or clearing channels already in the context.
            foreach (var commerceChannel in channels.Where(p => p.Enabled))
            {
                routeContext.SitecoreContext().Channels.Add(commerceChannel);
            }
        }
    }
}
