/*
 * Extension methods that look up a plugin of one type on a pipeline context or an endpoint. The
 * three context accessors share GetOrAdd, which returns the context's plugin of that type or
 * creates and adds one. Repeated calls in a run therefore return one instance, so state set by one
 * step is seen by later steps.
 */
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Plugins.Contexts;
using DataExchange.Commerce.Plugins.Endpoints;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Models;

namespace DataExchange.Commerce.Extensions
{
    /// <summary>
    /// The run's commerce plugins, each added to the context on first use.
    /// </summary>
    public static class CommercePipelineContextExtensions
    {
        public static CommercePipelineContext CommercePipelineContext(this PipelineContext pipelineContext)
        {
            return GetOrAdd<CommercePipelineContext>(pipelineContext);
        }

        public static RelationshipsContext RelationshipsContext(this PipelineContext pipelineContext)
        {
            return GetOrAdd<RelationshipsContext>(pipelineContext);
        }

        public static CatalogContext CatalogContext(this PipelineContext pipelineContext)
        {
            return GetOrAdd<CatalogContext>(pipelineContext);
        }

        private static T GetOrAdd<T>(PipelineContext pipelineContext) where T : class, Sitecore.DataExchange.IPlugin, new()
        {
            var plugin = pipelineContext.GetPlugin<T>();
            if (plugin == null)
            {
                plugin = new T();
                // Adding the plugin before returning it lets the next call find this instance
                // instead of creating a second one.
                pipelineContext.Plugins.Add(plugin);
            }

            return plugin;
        }
    }

    public static class FileSystemEndpointExtensions
    {
        /// <summary>
        /// The endpoint's folder settings, or null.
        /// </summary>
        public static FileSystemEndpointSettings GetFileSystemEndpointSettings(this Endpoint endpoint)
        {
            // Unlike the context accessors, nothing is added when the plugin is missing.
            return endpoint.GetPlugin<FileSystemEndpointSettings>();
        }
    }
}
