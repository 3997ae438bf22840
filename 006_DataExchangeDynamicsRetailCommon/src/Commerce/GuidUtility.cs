using System;

namespace DataExchange.Commerce.Utilities
{
    /// <summary>
    /// Name-based GUIDs in the namespace that the routing generation uses too, so both give a catalog, category
    /// or product the same id.
    /// </summary>
    public static class GuidUtility
    {
        public static readonly Guid GuidNamespace = Guid.Parse("{7F52F9EB-B566-47A0-81CA-6708867815F1}");

        /// <summary>
        /// RFC 4122 name-based id (version 3: MD5, version 5: SHA-1 over the UTF-8 name).
        /// </summary>
        public static Guid Create(Guid namespaceId, string name, int version)
        {
            return Sitecore.Commerce.Common.GuidUtility.Create(namespaceId, name, version);
        }
    }
}
