/*
 * Extends CommerceEndpoint with one settable RootPath string and adds no behaviour of its own.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints
{
    using Sitecore.Commerce.Routing.Endpoints;

    public class CommerceEndpointFileSystem : CommerceEndpoint
    {
        public string RootPath
        {
            get;
            set;
        }
    }
}
