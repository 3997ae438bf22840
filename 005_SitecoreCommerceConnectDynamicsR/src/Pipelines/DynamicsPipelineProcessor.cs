/*
 * Base pipeline processor that derived Dynamics processors build on. Its static constructor checks
 * the module license once, when the type is first used. ChannelId and DefaultCurrency read fields
 * from the current site's start item with security disabled. Each caches its result per site name
 * in a static dictionary guarded by a lock, so every instance on every thread shares one lookup.
 * GetProduct and GetCatalog fetch read-only Commerce Server data and turn a CatalogException into
 * null. Process is empty, so derived processors supply the pipeline work.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using CommerceServer.Core.Catalog;

using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Commerce.Pipelines;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel.License;

using CommerceConstants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class DynamicsPipelineProcessor : PipelineProcessor<ServicePipelineArgs>
    {
        /// <summary>
        /// Maps site name to channel id. Entries are only added, never removed or refreshed, so a
        /// changed ChannelId field is not seen while this cache lives.
        /// </summary>
        private static readonly IDictionary<string, string> ChannelCache = new Dictionary<string, string>();
        /// <summary>
        /// Maps site name to the name of the default currency item. It follows the same add-only,
        /// lock-guarded rules as ChannelCache.
        /// </summary>
        private static readonly IDictionary<string, string> CurrencyCache = new Dictionary<string, string>();
        

        /// <summary>
        /// Only TargetInvocationException is caught and logged. Any other exception escapes the
        /// static constructor and surfaces as a TypeInitializationException on first use of the
        /// type.
        /// </summary>
        static DynamicsPipelineProcessor()
        {
            try
            {
                if (!License.HasModule("Sitecore.Commerce.Dynamics.Integrated"))
                    License.DemandModule("Sitecore.Commerce.Dynamics.Integrated");
            }
            catch (TargetInvocationException ex)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "You require the following license to use the Sitecore Dynamics Connect module. '{0}'", "Sitecore.Commerce.Dynamics.Integrated");
                Sitecore.Diagnostics.Log.Error(message, ex, typeof(DynamicsPipelineProcessor));
            }
        }
    	
        public string ChannelId
		{
		    get
		    {
		        // Without a context site there is no cache key, so an empty string is returned and
		        // nothing is cached.
		        if (Context.Site == null)
                {
		            return string.Empty;
                }

		        var siteName = Context.Site.Name;
		        string channelId;

		        lock (ChannelCache)
		        {
		            // Lookup and insert happen under one lock, so two threads that miss at the
		            // same time cannot both Add the same key.
		            if (ChannelCache.TryGetValue(siteName, out channelId))
		            {
		                return channelId;
		            }

		            // These early exits return without caching, so the lookup is tried again on
		            // the next call.
		            if (Context.Site == null
		                || string.IsNullOrEmpty(Context.Site.RootPath)
		                || string.IsNullOrEmpty(Context.Site.StartItem))
		            {
		                return string.Empty;
		            }

		            // For example, RootPath "/sitecore/content/shop" plus StartItem "/home" gives
		            // "/sitecore/content/shop/home".
		            var siteRoot = Context.Site.RootPath + Context.Site.StartItem;
                    try
                    {
                        // The start item is read with security disabled, so the current user's
                        // access rights do not hide it.
                        using (new Sitecore.SecurityModel.SecurityDisabler())
                        {
                            var siteRootItem = Context.Database.GetItem(siteRoot);
                            // A missing item or field gives an empty string, and that empty string
                            // is cached like a real value.
                            channelId = siteRootItem == null || siteRootItem["ChannelId"] == null
                                ? string.Empty
                                : siteRootItem["ChannelId"];
                        }

                        ChannelCache.Add(siteName, channelId);

                        return channelId;
                    }
                    catch
                    {
                        // Any failure returns an empty string and leaves the cache untouched, so
                        // the read is retried on the next call.
                        return string.Empty;
                    }
		        }
		    }
		}

        /// <summary>
        /// The "Default Currency" field holds an item ID. This property resolves that ID to the
        /// item and returns the item's Name, cached per site.
        /// </summary>
        public string DefaultCurrency
		{
		    get
		    {
		        if (Context.Site == null)
                {
		            return string.Empty;
                }

                var siteName = Context.Site.Name;
		        string defaultCurrency;

		        lock (CurrencyCache)
		        {
		            if (CurrencyCache.TryGetValue(siteName, out defaultCurrency))
		            {
		                return defaultCurrency;
		            }

		            if (Context.Site == null
		                || string.IsNullOrEmpty(Context.Site.RootPath)
		                || string.IsNullOrEmpty(Context.Site.StartItem))
		            {
		                return string.Empty;
		            }

		            var siteRoot = Context.Site.RootPath + Context.Site.StartItem;
                    try
                    {

                        using (new Sitecore.SecurityModel.SecurityDisabler())
                        {
                            var siteRootItem = Context.Database.GetItem(siteRoot);
                            var currencyItemID = siteRootItem == null || siteRootItem["Default Currency"] == null ? string.Empty : siteRootItem["Default Currency"];

                            // When the field is empty, defaultCurrency keeps the null left by the
                            // failed TryGetValue. That null is then cached and returned.
                            if (!string.IsNullOrEmpty(currencyItemID))
                            {
                                // A value that is not a valid ID, or an ID with no item, throws
                                // here. The catch below handles it, so nothing is cached.
                                defaultCurrency = Context.Database.GetItem(new ID(currencyItemID)).Name;
                            }

                        }

                        CurrencyCache.Add(siteName, defaultCurrency);

                        return defaultCurrency;
                    }
                    catch
                    {
                        return string.Empty;
                    }
		        }
		    }
		}

        #region Methods
        /// <summary>
        /// This does nothing; derived processors override it with their own logic.
        /// </summary>
        public override void Process(ServicePipelineArgs args)
        {
        }

        /// <summary>
        /// Builds a catalog repository through CommerceTypeLoader on every call and loads the
        /// product read-only in the current pipeline language. Null means Commerce Server raised a
        /// CatalogException; any other exception propagates.
        /// </summary>
        protected virtual Product GetProduct(string catalog, string productId)
        {
            Assert.ArgumentNotNullOrEmpty(catalog, "catalog");
            Assert.ArgumentNotNullOrEmpty(productId, "productId");

            try
            {
                var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
                var product = catalogRepository.GetProductReadOnly(catalog, productId, PipelineUtility.CurrentLanguageName, true);

                return product;
            }
            catch (CatalogException)
            {
                // do not log anything. This is expected when product does not exists in commerce server
                return null;
            }
        }

        /// <summary>
        /// Builds a catalog repository through CommerceTypeLoader on every call and loads the named
        /// catalog read-only. It returns null only on a CatalogException; other exceptions
        /// propagate.
        /// </summary>
        protected virtual ProductCatalog GetCatalog(string catalogName)
        {
            Assert.ArgumentNotNullOrEmpty(catalogName, "catalogName");

            try
            {
                var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
                var catalog = catalogRepository.GetCatalogReadOnly(catalogName);

                return catalog;
            }
            catch (CatalogException)
            {
                // do not log anything. This is expected when catalog does not exists in commerce server
                return null;
            }
        }



        #endregion Methods
    }
}
