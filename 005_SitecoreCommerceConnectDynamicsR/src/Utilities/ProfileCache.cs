/*
 * A Sitecore custom cache of SettingsPropertyValueCollection by string key, with absolute expiry.
 * SetValue does nothing while disabled, each entry counts as 20 toward maxSize, and misses return
 * null.
 */
using Sitecore.Caching;
using Sitecore.Diagnostics;
using System;
using System.Configuration;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
    public class ProfileCache : Sitecore.Caching.CustomCache
    {
        public ProfileCache(string name, long maxSize) : base(name, maxSize)
        {

        }

        public void SetValue(string key, SettingsPropertyValueCollection value, DateTime expiry)
        {
            if (!Enabled)
                return;

            InnerCache.Add(key, value, 20L, DateUtil.ToUniversalTime(expiry));
        }

        public SettingsPropertyValueCollection GetValue(string key)
        {
            return GetObject(key) as SettingsPropertyValueCollection;
        }
    }
}
