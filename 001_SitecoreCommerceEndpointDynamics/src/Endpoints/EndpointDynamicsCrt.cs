namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints
{
    using System.Collections.Generic;
    using System.Globalization;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.Configuration;
    using Microsoft.Dynamics.Commerce.Runtime.Data;
    using Microsoft.Dynamics.Commerce.Runtime.DataModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
    using Sitecore.Commerce.Endpoint.DynamicsCrt.Publishing;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;

    /// <summary>
    /// The retail back office as an endpoint: the connection and channel its item names, the runtime's product and
    /// channel managers, and the products that publishing the channel found changed or deleted.
    /// </summary>
    public class EndpointDynamicsCrt : CommerceEndpoint
    {
        private const string KeySyncAnchor = "SyncAnchor";

        private readonly Dictionary<long, List<Product>> changedProducts = new Dictionary<long, List<Product>>();
        private readonly List<ListingIdentity> deletedProducts = new List<ListingIdentity>();
        private long channelId;
        private CommerceRuntime runtime;
        private ProductManager productManager;
        private ChannelManager channelManager;

        public string DatabaseName { get; set; }
        public string Server { get; set; }
        public string Port { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsTrusted { get; set; }

        /// <summary>
        /// The channel: the item's value, or, when it names none, the runtime's default channel, resolved on first
        /// read, so that it always reads as a number.
        /// </summary>
        public string ChannelId
        {
            get
            {
                this.GetCommerceRuntime();
                return this.channelId.ToString(CultureInfo.InvariantCulture);
            }

            set
            {
                this.channelId = string.IsNullOrEmpty(value) ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Products found changed by publishing, by catalog id.
        /// </summary>
        public Dictionary<long, List<Product>> ChangedProducts => this.changedProducts;

        /// <summary>
        /// Listings that publishing found deleted.
        /// </summary>
        public List<ListingIdentity> DeletedProducts => this.deletedProducts;

        public ProductManager ProductManager => this.productManager ?? (this.productManager = ProductManager.Create(this.GetCommerceRuntime()));

        public ChannelManager ChannelManager => this.channelManager ?? (this.channelManager = ChannelManager.Create(this.GetCommerceRuntime()));

        /// <summary>
        /// The channel's configuration. Resetting first moves the channel's sync anchor before every change, so that
        /// publishing then finds every product (a full extract).
        /// </summary>
        public ChannelConfiguration GetChannelConfiguration(bool resetSyncAnchor)
        {
            if (resetSyncAnchor)
            {
                var anchor = new ChannelProperty
                {
                    Name = KeySyncAnchor,
                    Value = new string(ProductChangeTrackingAnchorSet.GetSynchronizationTokenFromAnchorSet(new ProductChangeTrackingAnchorSet(), 0))
                };
                this.ChannelManager.UpdateChannelProperties(new[] { anchor });
            }

            return this.ChannelManager.GetChannelConfiguration();
        }

        /// <summary>
        /// Publishes the channel: the channel publisher logs its information, the catalog publisher collects the changed
        /// and deleted products on this endpoint. Both collections are emptied first, as the endpoint may serve
        /// another run.
        /// </summary>
        public void PublishChannel(RouteContext routeContext)
        {
            this.ChangedProducts.Clear();
            this.DeletedProducts.Clear();
            var publisher = new Publisher(this.GetCommerceRuntime(), new PublishingConfiguration(100, 100, false, 100, false, true));
            publisher.PublishChannel(new AxChannelPublisher(routeContext));
            var changed = publisher.PublishCatalog(new AxCatalogPublisher(routeContext, this));
            routeContext.Tracking.LogActivity(string.Format(CultureInfo.InvariantCulture, "Catalog publishing completed. Changes detected = {0}", changed));
        }

        /// <summary>
        /// The back office's database: server with or without port, trusted or with user name and password.
        /// </summary>
        private string GetConnectionString()
        {
            var server = string.IsNullOrEmpty(this.Port) ? this.Server : this.Server + "," + this.Port;
            return this.IsTrusted
                ? string.Format(CultureInfo.InvariantCulture, "Server={0};Database={1};Trusted_Connection=Yes", server, this.DatabaseName)
                : string.Format(CultureInfo.InvariantCulture, "Server={0};Database={1};User Id={2};Password={3}", server, this.DatabaseName, this.UserName, this.Password);
        }

        /// <summary>
        /// The runtime for the channel in the storefront role, made once from the commerceRuntime section; an anonymous
        /// runtime first names the default channel when the item names none.
        /// </summary>
        private CommerceRuntime GetCommerceRuntime()
        {
            if (this.runtime != null)
            {
                return this.runtime;
            }

            var configuration = new CommerceRuntimeConfiguration(CommerceRuntimeConfigurationManager.GetConfigurationSection("commerceRuntime"), this.GetConnectionString(), true);
            configuration.Initialize();
            if (this.channelId == 0)
            {
                this.channelId = ChannelManager.Create(CommerceRuntime.Create(configuration, CommercePrincipal.AnonymousPrincipal)).GetDefaultChannelId();
            }

            return this.runtime = CommerceRuntime.Create(configuration, new CommercePrincipal(new CommerceIdentity(this.channelId, new[] { "Storefront" })));
        }
    }
}
