/*
 * Builds an EndpointDynamicsCrt from a Web API item. The generic endpoint mapper runs first. The
 * sync token, the last-synchronized time, three image folder references and a default image id are
 * then read from named fields. Each image folder field holds a reference that
 * EndpointLanvaRa.Instance.GetSingleItem resolves to an item, and that item's ItemPath becomes the
 * stored path. An empty field logs a warning through RouteContext.Tracking and leaves its path
 * unset.
 */
using Sitecore.Commerce.Endpoint.DynamicsCrt.Mappers;
using Sitecore.Commerce.Routing.Providers;
using Sitecore.Commerce.Routing.Providers.LanvaRa;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
using Sitecore.Services.Core.Model;
using System;
using System.Globalization;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Providers
{
    public class EndpointDynamicsCrtProvider : BaseProvider
    {
        public override object Load(object item)
        {
            // A null item, or any object that is not an ItemModel, ends in the exception below.
            ItemModel webApiItem = item as ItemModel;
            if (webApiItem == null)
                throw new Exception("Invalid WebApiItem passed in to map");
            // The mapper's result is cast with as, so it must be an EndpointDynamicsCrt for the
            // assignments below to work.
            var endpoint = new MapToEndpoint().Map(webApiItem) as Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints.EndpointDynamicsCrt;
            endpoint.SyncToken = MapLib.FieldValue(webApiItem, "SyncToken");
            string endValue = MapLib.FieldValue(webApiItem, "LastSynchronized");
            // DateTime.MinValue is passed as the fallback value for LastSynchronized.
            endpoint.LastSynchronized = DateUtil.ParseDateTime(endValue, DateTime.MinValue, CultureInfo.InvariantCulture);
            string images = MapLib.FieldValue(webApiItem, "Product Images");
            if (!string.IsNullOrEmpty(images))
            {
                ItemModel productImages = EndpointLanvaRa.Instance.GetSingleItem(images);
                // The as string cast stores null if ItemPath is missing or not a string.
                endpoint.ProductImagesPath = productImages["ItemPath"] as string;
            }
            else
                RouteContext.Tracking.LogWarning("Product Images endpoint property is not set in the Commerce EndPoint");
            string categoryImages = MapLib.FieldValue(webApiItem, "Category Images");
            if (!string.IsNullOrEmpty(categoryImages))
            {
                ItemModel model = EndpointLanvaRa.Instance.GetSingleItem(categoryImages);
                endpoint.CategoryImagesPath = model["ItemPath"] as string;
            }
            else
                RouteContext.Tracking.LogWarning("Category Images endpoint property is not set in the Commerce EndPoint");
            string generalImages = MapLib.FieldValue(webApiItem, "General Images");
            if (!string.IsNullOrEmpty(generalImages))
            {
                ItemModel itemModel = EndpointLanvaRa.Instance.GetSingleItem(generalImages);
                endpoint.GeneralImagesPath = itemModel["ItemPath"] as string;
            }
            else
                RouteContext.Tracking.LogWarning("General Images endpoint property is not set in the Commerce EndPoint");
            // Unlike the image folder fields, the default image value is stored as read, without
            // being resolved through GetSingleItem.
            endpoint.DefaultImageId = MapLib.FieldValue(webApiItem, "Default Image");
            if (string.IsNullOrEmpty(endpoint.DefaultImageId))
                RouteContext.Tracking.LogWarning("Default Image endpoint property is not set in the Commerce EndPoint"); 
            return endpoint;
        }
    }
}
