/*
 * String constants naming the fields read from a Dynamics CRT endpoint item. Each constant's value
 * equals its own name.
 */
using DataExchange.Commerce.Models.Endpoints;

namespace DataExchange.DynamicsRetail.Common.Models.Endpoints
{
    public class DynamicsCrtEndpointItemModel : CommerceEndpointItemModel
    {
        //SitecoreItem Fields
        public const string SyncToken = "SyncToken";
        /// <summary>
        /// Together with SyncToken, these five names match the sync-state properties of
        /// DynamicsCrtEndpointSettings.
        /// </summary>
        public const string LastSynchronized = "LastSynchronized";
        public const string LastSynchronizedFile = "LastSynchronizedFile";
        public const string LastSynchronizationType = "LastSynchronizationType";
        public const string LastSynchronizationStatus = "LastSynchronizationStatus";
        /// <summary>
        /// These names match the DatabaseSettings members that GetConnectionString in
        /// BaseDynamicsCrtManager reads.
        /// </summary>
        public const string DatabaseName = "DatabaseName";
        public const string Port = "Port";
        public const string Server = "Server";
        public const string UserName = "UserName";
        public const string Password = "Password";
        public const string IsTrusted = "IsTrusted";
        /// <summary>
        /// ChannelId and OperatingUnitNumber share their names with the properties on
        /// BaseDynamicsCrtManager.
        /// </summary>
        public const string ChannelId = "ChannelId";
        public const string OperatingUnitNumber = "OperatingUnitNumber";
    }
}
