/*
 * Wraps one static ProfileCache of profile property collections keyed by string. UpdateUserInCache
 * copies name and phone from a CommerceUser into an entry already cached under its ExternalId,
 * then stores it again. RemoveFromCache also clears the current user from Sitecore's user profile
 * cache.
 */
using Sitecore.Caching;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Security.Accounts;
using System;
using System.Configuration;
using System.Web;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Utilities
{
    public static class ProfileManager
    {
        private static readonly ProfileCache Cache;
        private static double _timeout;

        static ProfileManager()
        {
            _timeout = 0.0;
            Cache = new ProfileCache("ProfileCache", StringUtil.ParseSizeString("10KB"));
        }

        public static SettingsPropertyValueCollection GetFromCache(string key)
        {
            return Cache.GetValue(key);
        }

        public static void SetToCache(string key, SettingsPropertyValueCollection value, double timeout)
        {
            Cache.SetValue(key, value, DateTime.Now.AddMinutes(timeout));

            // Only the first nonzero timeout is kept. For example, calls with 5 and then 10 leave
            // it at 5.
            _timeout = _timeout == 0.0 ? timeout : _timeout;
        }

        public static void RemoveFromCache(string key)
        {
            // RemovePrefix drops every key that starts with this string, not just an exact match.
            Cache.RemovePrefix(key);
            CacheManager.GetUserProfileCache().RemoveUser(Sitecore.Security.Accounts.User.Current.Name);
        }

        public static void UpdateUserInCache(CommerceUser user)
        {
            var value = Cache.GetValue(user.ExternalId);
            if (value == null)
                return;

            // The cached collection must already contain FirstName, LastName and Phone entries,
            // because the indexer is dereferenced directly.
            value["FirstName"].PropertyValue = user.FirstName;
            value["LastName"].PropertyValue = user.LastName;
            value["Phone"].PropertyValue = user.GetPropertyValue("Phone") as string;

            // The entry is removed and added again so its expiry restarts from now, using the kept
            // timeout.
            Cache.RemovePrefix(user.ExternalId);
            Cache.SetValue(user.ExternalId, value, DateTime.Now.AddMinutes(_timeout));
        }
    }
}
