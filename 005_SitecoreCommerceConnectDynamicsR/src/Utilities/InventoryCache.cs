/*
 * A Sitecore custom cache holding CommerceStockInformation by string key. GetValue returns null on
 * a miss.
 */
using Sitecore.Caching;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Diagnostics;
using System;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
    public class InventoryCache : Sitecore.Caching.CustomCache
    {
        public InventoryCache(string name, long maxSize) : base(name, maxSize)
        {

        }

        public void SetValue(string key, CommerceStockInformation value, DateTime expiry)
        {
            if (!Enabled)
                return;

            // Each entry counts as 20 toward maxSize regardless of its actual size. Expiry is
            // stored in universal time.
            InnerCache.Add(key, value, 20L, DateUtil.ToUniversalTime(expiry));
        }

        public CommerceStockInformation GetValue(string key)
        {
            return GetObject(key) as CommerceStockInformation;
        }
    }
}
