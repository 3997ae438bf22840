/*
 * Wraps the Commerce Runtime (CRT) for one channel. It builds runtimes from the "commerceRuntime"
 * configuration section and the endpoint's connection string, and uses them to read or reset the
 * channel configuration, look up the online channel, and publish the channel and its catalogs into
 * the pipeline context through the Ax publishers. Each runtime is created under a storefront
 * principal for the stored channel ID. When that ID is 0, the first runtime request resolves the
 * default channel anonymously and caches it for later calls. Product and channel managers are
 * created lazily and reused.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using DataExchange.Commerce.Plugins;
using DataExchange.DynamicsRetail.Common.Exceptions;
using DataExchange.DynamicsRetail.Common.Plugins.Managers;
using DataExchange.Providers.DynamicsRetail.Publishing;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.Client;
using Microsoft.Dynamics.Commerce.Runtime.Configuration;
using Microsoft.Dynamics.Commerce.Runtime.Data;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
using Sitecore.DataExchange.Contexts;

namespace DataExchange.Providers.DynamicsRetail.Plugins.Managers
{
    public class DynamicsCrtManager : BaseDynamicsCrtManager
    {
        /// <summary>
        /// Means that no channel is configured; GetCommerceRuntime replaces it with the default
        /// channel that the CRT returns.
        /// </summary>
        private const long InvalidDefaultChannelId = 0;

        /// <summary>
        /// Shared by ChannelId and GetCommerceRuntime: it starts from the constructor value and is
        /// overwritten with the default channel only while it is 0.
        /// </summary>
        private long _defaultChannelIdentifier;
        private ProductManager _productManager;
        private ChannelManager _channelManager;

        public DynamicsCrtManager(DatabaseSettings settings, string channelId)
            : base(settings)
        {
            this.ChannelId = channelId;
        }

        #region Implementation of IDynamicsRetailManager

        /// <summary>
        /// Stored as a long using invariant culture, so "42" becomes 42 and reads back as "42";
        /// null or empty becomes 0 and reads as "0" until a runtime has resolved the default.
        /// Non-numeric text makes long.Parse throw in the setter.
        /// </summary>
        public override string ChannelId
        {
            get { return _defaultChannelIdentifier.ToString(CultureInfo.InvariantCulture); }
            set { _defaultChannelIdentifier = string.IsNullOrEmpty(value) ? InvalidDefaultChannelId : long.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Built on first use from a fresh runtime and then reused for the life of this manager.
        /// </summary>
        protected override ProductManager ProductManager => _productManager ??
                                                            (_productManager =
                                                                ProductManager.Create(GetCommerceRuntime()));

        protected override ChannelManager ChannelManager => _channelManager ??
                                                            (_channelManager =
                                                                ChannelManager.Create(GetCommerceRuntime()));

        /// <summary>
        /// Uses its own runtime, disposed on exit, instead of the cached ChannelManager. Without
        /// updateSyncToken it only reads the configuration; with it, a SyncAnchor property built
        /// from an empty anchor set and 0 is written first.
        /// </summary>
        public override ChannelConfiguration GetChannelConfiguration(bool updateSyncToken)
        {
            using (var anonymousRuntime = GetCommerceRuntime())
            {
                var channelManager = ChannelManager.Create(anonymousRuntime);
                if (!updateSyncToken)
                {
                    return channelManager.GetChannelConfiguration();
                }

                // This will force a full synchronization to occur next time we synchronize.
                ChannelProperty anchor = new ChannelProperty
                {
                    Name = "SyncAnchor",
                    Value = new string(ProductChangeTrackingAnchorSet.GetSynchronizationTokenFromAnchorSet(new ProductChangeTrackingAnchorSet(), 0))
                };
                // Configuration is read after the update so the returned value reflects the new
                // anchor.
                channelManager.UpdateChannelProperties(new[] { anchor });
                return channelManager.GetChannelConfiguration();
            }
        }

        /// <summary>
        /// Runs channel publishing and then catalog publishing on one Publisher; the Ax publishers
        /// receive the callbacks and write changed and deleted products into the pipeline context
        /// for later steps.
        /// </summary>
        public override void PublishChannel(PipelineContext pipelineContext)
        {
            var settings = new PublishingConfiguration(100, 100, false, 100, false, true);
            var publisher = new Publisher(GetCommerceRuntime(), settings);
            pipelineContext.PipelineBatchContext.Logger.Info("Initiating channel publishing.");
            IChannelPublisher channelPublisher = new AxChannelPublisher(pipelineContext);
            publisher.PublishChannel(channelPublisher);
            pipelineContext.PipelineBatchContext.Logger.Info("Channel publishing completed.");

            pipelineContext.PipelineBatchContext.Logger.Info("Initiating catalog publishing.");
            ICatalogPublisher catalogPublisher = new AxCatalogPublisher(pipelineContext);
            // The result is only logged; nothing here depends on whether changes were found.
            var changed = publisher.PublishCatalog(catalogPublisher);
            pipelineContext.PipelineBatchContext.Logger.Info("Catalog publishing completed. Changes detected = {0}", changed);
        }

        /// <summary>
        /// The ChannelManager getter is evaluated before the argument, so a first call creates a
        /// runtime, resolving an ID of 0 to the default channel, before ChannelId is parsed.
        /// </summary>
        public override OnlineChannel GetOnlineChannel()
        {
            return ChannelManager.GetOnlineChannel(long.Parse(this.ChannelId, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Each call builds and initializes a new configuration from the named section and the
        /// connection string.
        /// </summary>
        protected virtual CommerceRuntimeConfiguration GetCrtConfiguration()
        {
            var connectionString = GetConnectionString();

            var crtConfiguration = new CommerceRuntimeConfiguration(
                CommerceRuntimeConfigurationManager.GetConfigurationSection("commerceRuntime"),
                connectionString, true);

            crtConfiguration.Initialize();
            return crtConfiguration;
        }

        /// <summary>
        /// Each call returns a new runtime that the caller owns; GetChannelConfiguration disposes
        /// the one it gets with a using block.
        /// </summary>
        protected virtual CommerceRuntime GetCommerceRuntime()
        {
            var crtConfiguration = GetCrtConfiguration();
            if (_defaultChannelIdentifier == InvalidDefaultChannelId)
            {
                // Invoke an anonymous syncronization to retrieve the default catalog. If
                // no available catalog is made online for anonymous users, the default
                // catalog should be configured in the channel configuration section.
                using (var anonymousRuntime = CommerceRuntime.Create(crtConfiguration, CommercePrincipal.AnonymousPrincipal))
                {
                    try
                    {
                        var channelManager = ChannelManager.Create(anonymousRuntime);
                        // Writing the shared field means later calls skip this block and ChannelId
                        // reports the resolved default.
                        _defaultChannelIdentifier = channelManager.GetDefaultChannelId();
                    }
                    catch (ConfigurationException e)
                    {
                        // Only the missing-setting error becomes
                        // IncorrectCrtConfigurationException carrying the same message; any other
                        // ConfigurationException is rethrown with its stack kept.
                        if (e.ErrorResourceId == "Microsoft_Dynamics_Commerce_Runtime_ConfigurationSettingNotFound")
                        {
                            throw new IncorrectCrtConfigurationException(e.Message);
                        }

                        throw;
                    }
                }
                    
                // The CRT can also return 0 without throwing; the field then stays 0, so the next
                // call tries the lookup again.
                if (_defaultChannelIdentifier == InvalidDefaultChannelId)
                {
                    string errorMessage = string.Format(CultureInfo.InvariantCulture, "The default channel identifier {0} was returned from CRT. Please ensure that a default operating unit number has been specified as part of the <commerceRuntime> configuration section.", _defaultChannelIdentifier);
                    throw new ConfigurationException(ConfigurationErrors.InvalidChannelConfiguration, errorMessage);
                }
            }

            // The principal carries the channel ID and the single role "Storefront".
            var commercePrincipal = new CommercePrincipal(new CommerceIdentity(_defaultChannelIdentifier, new[] { "Storefront" }));
            return CommerceRuntime.Create(crtConfiguration, commercePrincipal);
        }

        #endregion
    }
}
