/*
 * Endpoint plugin that extends the commerce endpoint settings with the last synchronization's
 * token, time, file, type and status, plus the IDynamicsCrtManager used to reach the CRT.
 */
using System;
using DataExchange.Commerce.Plugins.Endpoints;
using DataExchange.DynamicsRetail.Common.Plugins.Managers;
using Sitecore.DataExchange;

namespace DataExchange.DynamicsRetail.Common.Plugins.Endpoints
{
    public class DynamicsCrtEndpointSettings : CommerceEndpointSettings
    {
        public string SyncToken { get; set; }
        public DateTime LastSynchronized { get; set; }
        public string LastSynchronizedFile { get; set; }
        public string LastSynchronizationType { get; set; }
        public string LastSynchronizationStatus { get; set; }

        public IDynamicsCrtManager Manager { get; set; }
    }
}
