/*
 * Attaches a CRT manager to the endpoint that the source item describes. After the base converter
 * has added its plugins, it reads the channel ID and adds a configuration warning when that ID is
 * empty. It then stores a new DynamicsCrtManager, built from the endpoint's database settings, on
 * the DynamicsCrtEndpointSettings plugin.
 */
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Repositories;
using Sitecore.Services.Core.Model;
using DataExchange.Commerce.Plugins;
using DataExchange.DynamicsRetail.Common.Converters.Endpoints;
using DataExchange.DynamicsRetail.Common.Plugins.Endpoints;
using DataExchange.Providers.DynamicsRetail.Plugins.Managers;

namespace DataExchange.Providers.DynamicsRetail.Converters.Endpoints
{
    public class DynamicsCrtEndpointConverter 
        : BaseDynamicsCrtEndpointConverter
    {
        public DynamicsCrtEndpointConverter(IItemModelRepository repository)
            : base(repository)
        {
        }

        protected override void AddPlugins(ItemModel source, Endpoint endpoint)
        {
            // The settings and database plugins used below are fetched with GetPlugin, not created
            // here, so the base call runs first.
            base.AddPlugins(source, endpoint);

            // Add the dynamics crt endpoint settings plugin
            var plugin = endpoint.GetPlugin<DynamicsCrtEndpointSettings>();

            var databaseSettings = endpoint.GetPlugin<DatabaseSettings>();

            var channelId = GetStringValue(source, "ChannelId");
            // An empty channel ID does not stop conversion: a warning is recorded and the manager
            // is still built, and its ChannelId setter maps empty to 0 so the runtime later
            // resolves the default channel.
            if (string.IsNullOrEmpty(channelId))
            {
                string endpointName = GetStringValue(source, "ItemName");
                var configurationWarning = new ConfigurationWarnings();
                configurationWarning.AddWarning("'{0}' is missing 'Channel ID' configuration", endpointName);
                endpoint.Plugins.Add(configurationWarning);
            }

            var crtManager = new DynamicsCrtManager(databaseSettings, channelId);
            plugin.Manager = crtManager;
        }
    }
}
