/*
 * Declares the plugin for reading channel data (configuration, online channel, product attributes,
 * catalogs and category hierarchy) and for publishing a channel. It also carries database
 * settings, a channel id and an operating unit number.
 */
namespace DataExchange.DynamicsRetail.Common.Plugins.Managers
{
    using System.Collections.ObjectModel;
    using DataExchange.Commerce.Plugins;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Sitecore.DataExchange;
    using Sitecore.DataExchange.Contexts;
    using Microsoft.Dynamics.Commerce.Runtime;

    public interface IDynamicsCrtManager : IPlugin
    {
        DatabaseSettings Settings { get; set; }
        string ChannelId { get; set; } 
        string OperatingUnitNumber { get; set; }

        ChannelConfiguration GetChannelConfiguration(bool updateSyncToken);
        void PublishChannel(PipelineContext pipelineContext);
        OnlineChannel GetOnlineChannel();
        ReadOnlyCollection<AttributeProduct> GetChannelProductAttributes();
        /// <summary>
        /// Catalogs and categories come back as paged results, requested per record id.
        /// </summary>
        PagedResult<ProductCatalog> GetProductCatalogs(long recordId);
        PagedResult<Category> GetChannelCategoryHierarchy(long recordId);
    }
}
