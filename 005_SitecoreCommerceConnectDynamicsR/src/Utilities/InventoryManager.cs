/*
 * Holds one process-wide InventoryCache, created by the static constructor with a 10KB limit, and
 * exposes get and set by key.
 */
using Sitecore.Caching;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using System;
using System.Web;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
    public static class InventoryManager
    {
        private static readonly InventoryCache Cache;

        static InventoryManager()
        {
            Cache = new InventoryCache("InventoryCache", StringUtil.ParseSizeString("10KB"));

        }

        public static CommerceStockInformation GetFromCache(string key)
        {
            return Cache.GetValue(key);
        }

        public static void SetToCache(string key, CommerceStockInformation value, double timeout)
        {
            // The timeout is in minutes from now. At 20 per entry, the 10KB limit leaves room for
            // roughly five hundred entries.
            Cache.SetValue(key, value, DateTime.Now.AddMinutes(timeout));
        }
    }
}
