/*
 * Fetches the online channel whose id is the route's ChannelId and stores it on the Dynamics
 * context. It then copies the channel's category hierarchy, publish state, default customer
 * account and name onto the Sitecore channel. Languages is filled last, after the fetched channel
 * has been stored.
 */
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;
using Sitecore.Commerce.Routing.Processors;
using Sitecore.Commerce.Routing.Providers.LanvaRa;
using System;
using System.Globalization;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
    public class ExtractOnlineChannel : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            EndpointDynamicsCrt dynamicsContext = routeContext.ResolveFromEndpoint().AsCrt(routeContext);
            // ChannelId is converted to a long using the invariant culture.
            OnlineChannel channel = dynamicsContext.ChannelManager.GetOnlineChannel(
                Convert.ToInt64(routeContext.ChannelId, CultureInfo.InvariantCulture));
            routeContext.DynamicsContext().Channel = channel;
            CommerceChannel sitecoreChannel = routeContext.SitecoreContext().SitecoreChannel;
            // The cast to Channel reaches members declared there, and the id is formatted with the
            // invariant culture.
            sitecoreChannel.CategoryHierarchyId = 
                ((Channel)channel).CategoryHierarchyId.ToString(CultureInfo.InvariantCulture);
            sitecoreChannel.PublishStatus = channel.PublishStatus.ToString();
            sitecoreChannel.PublishStatusMessage = channel.PublishStatusMessage;
            sitecoreChannel.DefaultCustomerAccount = ((Channel)channel).DefaultCustomerAccount;
            sitecoreChannel.OnlineChannelName = channel.OnlineChannelName;
            sitecoreChannel.Languages = routeContext.DynamicsContext().GetChannelLanguages();
        }
    }
}
