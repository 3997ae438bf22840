/*
 * Abstract base for CRT managers. Subclasses supply the ProductManager and ChannelManager and
 * implement channel configuration, publishing and online-channel lookup. This class runs
 * attribute, catalog and category queries through those managers with default QueryResultSettings.
 * It also builds a SQL Server connection string from its DatabaseSettings.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Dynamics.Commerce.Runtime.Client;
using DataExchange.Commerce.Plugins;
using Sitecore.DataExchange;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Commerce.Runtime;
using Sitecore.DataExchange.Contexts;
using System.Security.Permissions;

namespace DataExchange.DynamicsRetail.Common.Plugins.Managers
{
    public abstract class BaseDynamicsCrtManager : IDynamicsCrtManager
    {
        protected const string KeySyncAnchor = "SyncAnchor";

        protected abstract ProductManager ProductManager { get; }
        protected abstract ChannelManager ChannelManager { get; }

        public abstract ChannelConfiguration GetChannelConfiguration(bool updateSyncToken);

        public abstract void PublishChannel(PipelineContext pipelineContext);

        public abstract OnlineChannel GetOnlineChannel();

        protected BaseDynamicsCrtManager(DatabaseSettings settings)
        {
            Settings = settings;
        }

        public DatabaseSettings Settings { get; set; }
        public virtual string ChannelId { get; set; }
        public virtual string OperatingUnitNumber { get; set; }

        public virtual ReadOnlyCollection<AttributeProduct> GetChannelProductAttributes()
        {
            // A default QueryResultSettings is passed, so no paging or filter is set by this
            // class.
            var queryResultSettings = new QueryResultSettings();
            return this.ProductManager.GetChannelProductAttributes(queryResultSettings);
        }

        public virtual PagedResult<ProductCatalog> GetProductCatalogs(long recordId)
        {
            var queryResultSettings = new QueryResultSettings();
            // recordId is passed straight through; catalogs are fetched for that record.
            return this.ProductManager.GetProductCatalogs(recordId, queryResultSettings);
        }

        public virtual PagedResult<Category> GetChannelCategoryHierarchy(long recordId)
        {
            var queryResultSettings = new QueryResultSettings();
            // Categories come back as the channel's hierarchy for the given record id.
            return this.ChannelManager.GetChannelCategoryHierarchy(recordId, queryResultSettings);
        }

        /// <summary>
        /// Picks one of four formats: SQL login or trusted connection, each with or without a port.
        /// E.g. Server "db", Port "1433", DatabaseName "crt", IsTrusted true gives
        /// "Server=db,1433;Database=crt;Trusted_Connection=Yes". A null or empty Port drops the
        /// ",port" part.
        /// </summary>
        protected virtual string GetConnectionString()
        {
            const string connection = "Server={0},{1};Database={2};User Id={3};Password={4}";

            if (!this.Settings.IsTrusted)
            {
                if (!string.IsNullOrEmpty(this.Settings.Port))
                {
                    return string.Format(CultureInfo.InvariantCulture, connection, this.Settings.Server, this.Settings.Port, this.Settings.DatabaseName, this.Settings.UserName, this.Settings.Password);
                }

                // No port: the server name stands alone, with SQL login credentials.
                return string.Format(CultureInfo.InvariantCulture, "Server={0};Database={1};User Id={2};Password={3}", this.Settings.Server, this.Settings.DatabaseName, this.Settings.UserName, this.Settings.Password);
            }

            // Trusted mode uses Windows authentication, so UserName and Password are left out.
            if (!string.IsNullOrEmpty(this.Settings.Port))
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "Server={0},{1};Database={2};Trusted_Connection=Yes",
                    this.Settings.Server,
                    this.Settings.Port,
                    this.Settings.DatabaseName);
            }

            return string.Format(CultureInfo.InvariantCulture, "Server={0};Database={1};Trusted_Connection=Yes", this.Settings.Server, this.Settings.DatabaseName);
        }
    }
}
