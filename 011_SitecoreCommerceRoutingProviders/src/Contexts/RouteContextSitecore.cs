/*
 * Extends CommerceContext with Sitecore routing state: a channel ID, the selected Sitecore
 * channel, and a list of channels.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Contexts
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;

    [ExcludeFromCodeCoverage]
    public class RouteContextSitecore : CommerceContext
    {
        public string ChannelId { get; set; }

        public CommerceChannel SitecoreChannel { get; set; }

        public List<CommerceChannel> Channels 
        { 
            get { return _channels; } 
        }

        /// <summary>
        /// Created with the context and exposed only through a getter, so callers fill this same
        /// list rather than replace it.
        /// </summary>
        private readonly List<CommerceChannel> _channels = new List<CommerceChannel>();
    }
}
