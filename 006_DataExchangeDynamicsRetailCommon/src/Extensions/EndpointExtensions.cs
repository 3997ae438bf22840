/*
 * Gives an endpoint a typed accessor for its DynamicsCrtEndpointSettings plugin, which carries the
 * CRT manager and the sync state.
 */
using Sitecore.DataExchange.Models;
using DataExchange.DynamicsRetail.Common.Plugins.Endpoints;

namespace DataExchange.DynamicsRetail.Common.Extensions
{
    public static class EndpointExtensions
    {
        public static DynamicsCrtEndpointSettings GetDynamicsCrtEndpointSettings(this Endpoint endpoint)
        {
            return endpoint.GetPlugin<DynamicsCrtEndpointSettings>();
        }
    }
}
