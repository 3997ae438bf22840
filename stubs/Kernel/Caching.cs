// Stand-in for the host platform's caches: named in-memory caches whose entries expire, and the user profile cache.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Caching
{
    public class Cache
    {
        private readonly Dictionary<string, Tuple<object, DateTime>> entries = new Dictionary<string, Tuple<object, DateTime>>();

        public Cache(string name, long maxSize)
        {
            this.Name = name;
            this.MaxSize = maxSize;
        }

        public string Name { get; private set; }

        public long MaxSize { get; private set; }

        /// <summary>
        /// Keeps the value until the absolute expiration (universal time); the stand-in does not count sizes.
        /// </summary>
        public void Add(string key, object data, long dataLength, DateTime absoluteExpiration)
        {
            lock (this.entries)
            {
                // This stub ignores dataLength and MaxSize, so nothing is ever evicted for size;
                // Sitecore's cache counts entry sizes against its maximum and removes entries when
                // full.
                this.entries[key] = Tuple.Create(data, absoluteExpiration);
            }
        }

        /// <summary>
        /// The value, or null when there is none or it has expired.
        /// </summary>
        public object GetValue(string key)
        {
            lock (this.entries)
            {
                return this.entries.TryGetValue(key, out var entry) && entry.Item2 > DateTime.UtcNow ? entry.Item1 : null;
            }
        }

        public void RemovePrefix(string prefix)
        {
            lock (this.entries)
            {
                foreach (var key in this.entries.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList())
                    this.entries.Remove(key);
            }
        }
    }

    public abstract class CustomCache
    {
        protected CustomCache(string name, long maxSize)
        {
            this.InnerCache = new Cache(name, maxSize);
        }

        public bool Enabled { get; set; } = true;

        protected Cache InnerCache { get; private set; }

        public object GetObject(string key)
        {
            return this.InnerCache.GetValue(key);
        }

        public void RemovePrefix(string prefix)
        {
            this.InnerCache.RemovePrefix(prefix);
        }
    }

    public class UserProfileCache : CustomCache
    {
        public UserProfileCache() : base("UserProfileCache", long.MaxValue)
        {
        }

        public void RemoveUser(string userName)
        {
            this.RemovePrefix(userName);
        }
    }

    public static class CacheManager
    {
        private static readonly UserProfileCache UserProfileCache = new UserProfileCache();

        public static UserProfileCache GetUserProfileCache()
        {
            return UserProfileCache;
        }
    }
}
