/*
 * Turns an ItemModel into a new file-system commerce endpoint, copying its display name, item ID
 * and Root Path field; any other input, including null, throws.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Providers
{
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Services.Core.Model;
    using System;

    public class EndpointFileSystem : BaseProvider
    {
        public override object Load(object item)
        {
            var model = item as ItemModel;

            if (model == null)
            {
                throw new Exception("Invalid ItemModel passed in to map");
            }

            // Each call returns a separate endpoint object.
            CommerceEndpoint endpoint = new CommerceEndpointFileSystem
            {
                DisplayName = model["DisplayName"] as string,
                SitecoreItemId = model["ItemID"] as string,
                RootPath = model.FieldValue("Root Path")
            };

            return endpoint;
        }
    }
}
