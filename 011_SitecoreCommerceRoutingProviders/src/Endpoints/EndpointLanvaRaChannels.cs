namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints
{
    using System.Collections.Generic;
    using System.Linq;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Services.Core.Model;

    /// <summary>
    /// The commerce channels that the content tree holds, read through the item web service.
    /// </summary>
    public static class EndpointLanvaRaChannels
    {
        /// <summary>
        /// Maps each child of /sitecore/Commerce/Commerce Channels to a channel: ExternalChannelId, DisplayName, item
        /// id, Provider and Enabled. No folder gives no channels.
        /// </summary>
        public static IEnumerable<CommerceChannel> CommerceChannels(this EndpointLanvaRa endpoint, RouteContext routeContext)
        {
            var items = endpoint.GetItemsFromPath("/sitecore/Commerce/Commerce Channels") ?? new List<ItemModel>();

            return items.Select(item => new CommerceChannel
            {
                ExternalId = MapLib.FieldValue(item, "ExternalChannelId"),
                ExternalChannelId = MapLib.FieldValue(item, "ExternalChannelId"),
                DisplayName = item["DisplayName"] as string,
                SitecoreItemId = item["ItemID"] as string,
                ExtractProvider = MapLib.FieldValue(item, "Provider"),
                Enabled = MapLib.FieldValueBool(item, "Enabled")
            }).ToList();
        }
    }
}
