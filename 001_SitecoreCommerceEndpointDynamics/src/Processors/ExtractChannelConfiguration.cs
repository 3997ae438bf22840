namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;

    /// <summary>
    /// First step of the extract: the retail endpoint becomes the route's current endpoint and its channel the route's
    /// channel; the export is full when the endpoint holds no sync token. The channel configuration goes onto the
    /// Sitecore channel, then publishing the channel collects the changed and deleted products on the endpoint.
    /// </summary>
    public class ExtractChannelConfiguration : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
            var endpoint = routeContext.ResolveFromEndpoint().AsCrt(routeContext);
            routeContext.CurrentEndpoint = endpoint;
            routeContext.ChannelId = endpoint.ChannelId;

            // A full export also resets the channel's sync anchor, so that every product counts as changed.
            var full = string.IsNullOrEmpty(endpoint.SyncToken);
            routeContext.ExportType = full ? ExportTypes.Full : ExportTypes.Incremental;
            var configuration = endpoint.GetChannelConfiguration(full);
            routeContext.DynamicsContext().ChannelConfiguration = configuration;

            var channel = routeContext.SitecoreContext().SitecoreChannel;
            channel.BingMapsApiKey = configuration.BingMapsApiKey;
            channel.CountryRegionISOCode = configuration.ChannelCountryRegionISOCode;
            channel.CompanyCurrency = configuration.CompanyCurrency;
            channel.CountryRegionId = configuration.CountryRegionId;
            channel.Currencies = configuration.Currency;
            channel.DefaultLanguageId = configuration.DefaultLanguageId;
            channel.TimeZoneInfoId = configuration.TimeZoneInfoId;
            channel.ExternalChannelId = endpoint.ChannelId;

            endpoint.PublishChannel(routeContext);
        }
    }
}
