namespace Sitecore.Commerce.Endpoint.DynamicsCrt
{
    using Sitecore.Commerce.Endpoint.DynamicsCrt.Contexts;
    using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Exceptions;

    public static class Extensions
    {
        /// <summary>
        /// Casts the endpoint to the retail endpoint, throwing through the routing exception when it is another type.
        /// </summary>
        public static EndpointDynamicsCrt AsCrt(this CommerceEndpoint endpoint, RouteContext routeContext)
        {
            var crtEndpoint = endpoint as EndpointDynamicsCrt;
            if (crtEndpoint == null)
            {
                throw new InvalidEndpointRequestedException(routeContext, "EndpointDynamicsCrt", endpoint);
            }

            return crtEndpoint;
        }

        /// <summary>
        /// The route's retail context, created on first use.
        /// </summary>
        public static RouteContextDynamics DynamicsContext(this RouteContext routeContext)
        {
            return routeContext.GetContext<RouteContextDynamics>();
        }
    }
}
