/*
 * Defines a routing processor whose Process override has an empty body, so running it leaves the
 * route context unchanged.
 */
namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Processors;

    public class ExtractDummy : BaseProcessor
    {
        public override void Process(RouteContext routeContext)
        {
        }
    }
}
