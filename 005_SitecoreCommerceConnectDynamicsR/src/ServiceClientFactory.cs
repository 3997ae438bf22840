/*
 * Creates WCF client channels for a contract type from an endpoint defined in a separate
 * configuration file. One ChannelFactory is kept for each combination of contract type, file,
 * endpoint name and channel id. CreateClient gets that factory from GetChannelFactory, attaches a
 * CustomEndpointBehavior carrying the channel id once, then opens a new channel. The static cache
 * is shared by all instances and guarded by a lock.
 */
using System.Configuration;
using System.Web;
using Sitecore.Commerce.Connect.DynamicsRetail.Services;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.IO;

namespace Sitecore.Commerce.Connect.DynamicsRetail
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Configuration;

    public class ServiceClientFactory
    {
        /// <summary>
        /// Entries are only ever added and never removed, so the cache grows by one factory for
        /// each distinct key.
        /// </summary>
        private static readonly IDictionary<Tuple<Type, string, string, string>, IChannelFactory> ChannelFactoryCache =
            new Dictionary<Tuple<Type, string, string, string>, IChannelFactory>();

        public virtual T CreateClient<T>(string configurationFile, string endpointConfigurationName, string channelId)
        {
            var channelFactory = GetChannelFactory<T>(configurationFile, endpointConfigurationName, channelId);
            lock (channelFactory)
            {
                // Locking the factory stops two threads from both finding no behavior and both
                // adding one. Since the channel id is part of the cache key, the behavior on a
                // factory always carries that same id.
                var behaviors = channelFactory.Endpoint.EndpointBehaviors.OfType<CustomEndpointBehavior>();
                if (!behaviors.Any())
                {
                    channelFactory.Endpoint.EndpointBehaviors.Add(new CustomEndpointBehavior(channelId));
                }
            }

            return channelFactory.CreateChannel();
        }

        protected virtual ChannelFactory<T> GetChannelFactory<T>(string configurationFile, string endpointConfigurationName, string channelId)
        {
            lock (ChannelFactoryCache)
            {
                // The raw path string is part of the key, so the same file written two different
                // ways produces two separate factories.
                var cacheKey = new Tuple<Type, string, string, string>(typeof(T), configurationFile, endpointConfigurationName, channelId);
                IChannelFactory channelFactory;
                if (ChannelFactoryCache.TryGetValue(cacheKey, out channelFactory))
                {
                    return (ChannelFactory<T>)channelFactory;
                }
                var fileMap = new ExeConfigurationFileMap()
                {
                    ExeConfigFilename = FileUtil.MapPath(configurationFile)
                };
                var config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
                try
                {
                    // If the endpoint name is missing from the file, the InvalidOperationException
                    // is rethrown as an ArgumentException with the localized channel-not-found
                    // text. Nothing is cached in that case, so a later call tries again.
                    channelFactory = new ConfigurationChannelFactory<T>(endpointConfigurationName, config, null);
                }
                catch (InvalidOperationException e)
                {
                    throw new ArgumentException(Translate.Text(Sitecore.Commerce.Connect.DynamicsRetail.Texts.ChannelNotFoundError), e);
                }

                ChannelFactoryCache.Add(cacheKey, channelFactory);
                return (ChannelFactory<T>)channelFactory;
            }
        }
    }
}
