/*
 * Builds or refreshes a CommerceChannel from a WebApiItem's fields. One overload fills a channel
 * the caller already holds. The other creates a new channel and returns it early, half filled,
 * when it is disabled. Both add at most one route from the "Routes" field through
 * ConfigurationSynchronization.GetRoute. Both then walk every field and use reflection to set the
 * property whose name is the field name with its spaces removed. Image folder fields are turned
 * into item paths by fetching those items through the EndpointLanvaRa singleton. A field that
 * fails is logged to routeContext.Tracking and does not stop the other fields.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers
{
    using System;
    using System.Globalization;
    using Sitecore.Commerce.ContentOperations;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.SharedSource.WebApiClient.Entities;
    
    /// <summary>
    /// MapCommerceChannel
    /// </summary>
    public static class MapCommerceChannel
    {
        /// <summary>
        /// MapToChannel
        /// </summary>
        /// <param name="commerceChannel">commerceChannel</param>
        /// <param name="routeContext">routeContext</param>
        /// <param name="item">item</param>
        public static void MapToChannel(CommerceChannel commerceChannel, RouteContext routeContext, WebApiItem item)
        {
            // This overload sets only these two properties directly; ExternalId, ExtractProvider
            // and Enabled change only if a matching field reaches them through the reflection loop
            // below.
            commerceChannel.SitecoreItemId = item.Id;
            commerceChannel.DisplayName = item.DisplayName;

            // Routes.Add appends, so calling this twice on the same channel with a non-empty
            // "Routes" value leaves two route entries.
            var routesValue = MapLib.FieldValue(item, "Routes");
            if (!string.IsNullOrEmpty(routesValue))
            {
                commerceChannel.Routes.Add(ConfigurationSynchronization.GetRoute(routeContext, routesValue));
            }

            // Each field has its own try, so a bad value or a field with no matching property
            // affects only that one assignment.
            foreach (var dataRow in item.Fields)
            {
                try
                {
                    switch (dataRow.Value.Type)
                    {
                        case "Single-Line Text":
                            // The property name comes from the field name with its spaces removed,
                            // so a field "Display Name" sets DisplayName. If no writable property
                            // has that name, or the value does not fit its type, InvokeMember
                            // throws and the catch below logs it.
                            commerceChannel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, commerceChannel, new object[] { dataRow.Value.Value }, CultureInfo.InvariantCulture);
                            break;
                        case "Date":
                            // An empty date field still sets the property, to DateTime.MinValue,
                            // instead of leaving the previous value.
                            var d = DateTime.MinValue;
                            if (!string.IsNullOrEmpty(dataRow.Value.Value))
                            {
                                d = dataRow.Value.Value.MapFromSitecoreDate();
                            }

                            commerceChannel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, commerceChannel, new object[] { d }, CultureInfo.InvariantCulture);
                            break;
                        case "Droptree":
                            if (string.IsNullOrEmpty(dataRow.Value.Value))
                            {
                                // Inside the foreach, continue leaves the try and moves to the
                                // next field, so an empty droptree keeps whatever path the channel
                                // already had.
                                continue;
                            }

                            switch (dataRow.Value.Name)
                            {
                                case "Product Images":
                                    // The droptree value is used as the key to fetch the
                                    // referenced item, and only that item's Path is kept.
                                    var productImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(dataRow.Value.Value);
                                    commerceChannel.ProductImagesPath = productImagesItem.Path;
                                    break;
                                case "Category Images":
                                    var categoryImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(dataRow.Value.Value);
                                    commerceChannel.CategoryImagesPath = categoryImagesItem.Path;
                                    break;
                                case "General Images":
                                    var generalImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(dataRow.Value.Value);
                                    commerceChannel.GeneralImagesPath = generalImagesItem.Path;
                                    break;
                                case "Default Image":
                                    break;
                            }

                            break;
                        case "Checkbox":
                            // Only the exact string "1" gives true; an empty or any other value
                            // sets the property to false.
                            var bValue = dataRow.Value.Value == "1";
                            commerceChannel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, commerceChannel, new object[] { bValue }, CultureInfo.InvariantCulture);
                            break;
                        case "Treelist":
                            if (string.IsNullOrEmpty(dataRow.Value.Value))
                            {
                                continue;
                            }

                            switch (dataRow.Value.Name)
                            {
                                case "Routes":

                                    break;
                            }

                            break;
                        default:
                            // An unrecognised field type is logged through LogException but does
                            // not throw, so the remaining fields are still mapped.
                            routeContext.Tracking.LogException("Unknown data type in MapCommerceChannel: " + dataRow.Value.Name + ":" + dataRow.Value.Type);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Logging here swallows the exception, so the caller gets a partly filled
                    // channel rather than a failure.
                    routeContext.Tracking.LogException("MapToChannel", ex);
                }
            }
        }

        /// <summary>
        /// MapToChannel
        /// </summary>
        /// <param name="routeContext">routeContext</param>
        /// <param name="item">item</param>
        /// <returns>CommerceChannel object</returns>
        public static CommerceChannel MapToChannel(RouteContext routeContext, WebApiItem item)
        {
            // This overload always starts from a new channel, so nothing carries over from earlier
            // calls.
            CommerceChannel channel = new CommerceChannel
            {
                ExternalId = MapLib.FieldValue(item, "ExternalChannelId"),
                DisplayName = item.DisplayName,
                SitecoreItemId = item.Id,
                ExtractProvider = MapLib.FieldValue(item, "Provider"),
                Enabled = MapLib.FieldValueBool(item, "Enabled")
            };

            // A disabled channel comes back with only the five properties above: no route, image
            // paths, LastSynchronized or field loop, and no activity log entry.
            if (!channel.Enabled)
            {
                return channel;
            }

            var routesValue = MapLib.FieldValue(item, "Routes");
            if (!string.IsNullOrEmpty(routesValue))
            {
                channel.Routes.Add(ConfigurationSynchronization.GetRoute(routeContext, routesValue));
            }

            routeContext.Tracking.LogActivity("Loaded channel synchronization data for channel " + channel.DisplayName + "(" + channel.ExternalId + ")");

            var lastRunValue = MapLib.FieldValue(item, "Last Synchronized");
            // The value must match "yyyyMMddTHHmmss" exactly: four-digit year, month, day, a
            // literal T, then hours, minutes and seconds. This line is outside the per-field try,
            // so a value in any other shape throws FormatException out of the method.
            channel.LastSynchronized = string.IsNullOrEmpty(lastRunValue) ? DateTime.MinValue : DateTime.ParseExact(lastRunValue, "yyyyMMddTHHmmss", CultureInfo.InvariantCulture);

            // Each image folder field is resolved to a path only when non-empty; an empty one
            // leaves the path property at its default.
            var productImagesValue = MapLib.FieldValue(item, "Product Images");
            if (!string.IsNullOrEmpty(productImagesValue))
            {
                var productImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(productImagesValue);
                channel.ProductImagesPath = productImagesItem.Path;
            }

            var categoryImagesValue = MapLib.FieldValue(item, "Category Images");
            if (!string.IsNullOrEmpty(categoryImagesValue))
            {
                var categoryImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(categoryImagesValue);
                channel.CategoryImagesPath = categoryImagesItem.Path;
            }

            var generalImagesValue = MapLib.FieldValue(item, "General Images");
            if (!string.IsNullOrEmpty(generalImagesValue))
            {
                var generalImagesItem = EndpointLanvaRa.Instance.GetSingleWebItem(generalImagesValue);
                channel.GeneralImagesPath = generalImagesItem.Path;
            }

            // The default image is stored as the raw field value and is not resolved to a path
            // like the folder fields.
            channel.DefaultImageId = MapLib.FieldValue(item, "Default Image");

            // The loop runs after the explicit assignments above. A Single-Line Text, Date or
            // Checkbox field whose stripped name matches one of those properties overwrites the
            // value set earlier.
            foreach (var dataRow in item.Fields)
            {
                try
                {
                    // This switch has no default and no Droptree or Treelist case, so fields of
                    // any other type are ignored here without logging.
                    switch (dataRow.Value.Type)
                    {
                        case "Single-Line Text":
                            channel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, channel, new object[] { dataRow.Value.Value }, CultureInfo.InvariantCulture);
                            break;
                        case "Date":
                            var d = DateTime.MinValue;
                            if (!string.IsNullOrEmpty(dataRow.Value.Value))
                            {
                                d = Convert.ToDateTime(dataRow.Value.Value.MapFromSitecoreDate(), CultureInfo.InvariantCulture);
                            }

                            channel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, channel, new object[] { d }, CultureInfo.InvariantCulture);
                            break;
                        case "Checkbox":
                            var bValue = dataRow.Value.Value == "1";
                            channel.GetType().InvokeMember(dataRow.Value.Name.Replace(" ", string.Empty), System.Reflection.BindingFlags.SetProperty, null, channel, new object[] { bValue }, CultureInfo.InvariantCulture);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    routeContext.Tracking.LogException("MapToChannel", ex);
                }
            }

            // Exceptions from the field loop have already been logged, so the returned channel may
            // lack some properties.
            return channel;
        }
    }
}
