namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Providers
{
    using System;
    
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Endpoints;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Mappers;
    using Sitecore.Services.Core.Model;

    /// <summary>
    /// Class ProviderSitecoreCommerceCatalog.
    /// </summary>
    /// <seealso cref="BaseProvider" />
    public class ProviderSitecoreCommerceCatalog : BaseProvider
    {
        #region Public members

        /// <summary>
        /// Loads the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The <see cref="object"/> loaded from WebAPI</returns>
        /// <exception cref="System.Exception">Invalid WebApiItem passed in to map</exception>
        public override object Load(object item)
        {
            var model = item as ItemModel;
            if (model == null)
            {
                // Unlike MapToEndpoint, non-ItemModel input throws here instead of returning null.
                throw new Exception("Invalid WebApiItem passed in to map");
            }

            var mapping = new MapToEndpoint();
            return mapping.Map(item) as EndpointSitecoreCommerceCatalogAgent;
        }

        #endregion Public members
    }
}
