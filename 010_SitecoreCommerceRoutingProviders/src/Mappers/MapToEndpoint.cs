/*
 * Turns an item model into an EndpointSitecoreCommerceCatalogAgent by copying its display name,
 * its item id and three named settings fields.
 */
namespace Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Mappers
{
    using System.Diagnostics.CodeAnalysis;

    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Routing.Mappers;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Endpoints;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;

    using Sitecore.Services.Core.Model;
    using Sitecore.Commerce.Routing.Providers.SitecoreCommerceAgent.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

    /// <summary>
    /// Class MapToEndpoint.
    /// </summary>
    /// <seealso cref="global::Sitecore.Commerce.Routing.Mappers.BaseMapper" />
    public class MapToEndpoint : BaseMapper
    {
        #region Public members

        /// <summary>
        /// Maps the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The mapped item</returns>
        public override object Map(object item)
        {
            var model = item as ItemModel;
            // Any other input type, null included, yields null rather than an exception.
            if (model == null)
            {
                return null;
            }

            // DisplayName and ItemID are read straight from the model indexer with an as-string
            // cast, so a missing or non-string value becomes null. The three settings are read
            // through MapLib.FieldValue by their field names, spaces included. FileName and
            // ExportType are not set here and keep their default values.
            var routingEndpoint = new EndpointSitecoreCommerceCatalogAgent
            {
                DisplayName = model["DisplayName"] as string,
                SitecoreItemId = model["ItemID"] as string,
                CommerceSite = MapLib.FieldValue(model, "Commerce Site"),
                FileWorkingPath = MapLib.FieldValue(model, "File Working Path"),
                FileArchivePath = MapLib.FieldValue(model, "File Archive Path"),
            };

            return routingEndpoint;
        }

        #endregion Public members
    }
}
