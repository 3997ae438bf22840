/*
 * Declares the plugin that holds shared state for a Dynamics Retail pipeline run: the sync token,
 * the channel and its configuration, catalogs, categories, channel attributes, a template manager
 * and the chosen render template name.
 */
namespace DataExchange.DynamicsRetail.Common.Plugins.Contexts
{
    using System.Collections.Generic;

    using DataExchange.Commerce.Models;
    using DataExchange.DynamicsRetail.Common.Plugins.Managers;

    using Microsoft.Dynamics.Commerce.Runtime.DataModel;

    using Sitecore.DataExchange;

    public interface IDynamicsPipelineContext : IPlugin
    {
        string SyncToken { get; set; }
        
        OnlineChannel Channel { get; set; }
        ChannelConfiguration ChannelConfiguration { get; set; }
        ICollection<ProductCatalog> Catalogs { get; set; }
        ICollection<Category> Categories { get; set; }
        ICollection<AttributeProduct> ChannelAttributes { get; set; }

        TemplateManager TemplateManager { get; set; }

        string RenderTemplateName { get; set; }

        /// <summary>
        /// These four collections have getters only, so the implementation creates them and steps
        /// fill or read the same instances instead of replacing them.
        /// </summary>
        Dictionary<string, List<CommerceProductProperty>> ProductDefinitions { get; }

        Dictionary<long, List<Product>> ChangedProducts { get; }

        List<CommerceProductProperty> ProductProperties { get; }

        List<string> ExistingProductProperties { get; }

        string GetChannelLanguages();
    }
}
