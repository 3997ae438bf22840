namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Providers
{
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Services.Core.Model;
    using System;

    public class ProviderLanvaRa : BaseProvider
    {
        /// <summary>
        /// Configures and returns the shared EndpointLanvaRa.Instance rather than a new
        /// object, so every caller sees the last loaded values.
        /// </summary>
        public override object Load(object item)
        {
            var model = item as ItemModel;

            // Anything other than an ItemModel, including null, is rejected.
            if (model == null)
            {
                throw new Exception("Invalid ItemModel passed in to map");
            }

            var endPoint = EndpointLanvaRa.Instance;

            endPoint.DisplayName = model["DisplayName"] as string;
            endPoint.SitecoreItemId = model["ItemID"] as string;

            return endPoint;
        }
    }
}
