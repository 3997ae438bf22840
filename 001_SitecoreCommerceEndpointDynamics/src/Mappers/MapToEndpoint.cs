namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Mappers
{
    using System;
    using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
    using Sitecore.Commerce.Routing.Mappers;
    using Sitecore.Commerce.Routing.Providers.LanvaRa;
    using Sitecore.Services.Core.Model;

    /// <summary>
    /// Maps a retail endpoint item: its name, id, database connection fields and channel, under the field names that
    /// the data exchange generation reads from the same item.
    /// </summary>
    public class MapToEndpoint : BaseMapper
    {
        public override object Map(object item)
        {
            var model = item as ItemModel;

            // Only an ItemModel can be mapped.
            if (model == null)
            {
                throw new Exception("Invalid ItemModel passed in to map");
            }

            return new EndpointDynamicsCrt
            {
                DisplayName = model["DisplayName"] as string,
                SitecoreItemId = model["ItemID"] as string,
                DatabaseName = model.FieldValue("DatabaseName"),
                Server = model.FieldValue("Server"),
                Port = model.FieldValue("Port"),
                UserName = model.FieldValue("UserName"),
                Password = model.FieldValue("Password"),
                IsTrusted = MapLib.FieldValueBool(model, "IsTrusted"),
                ChannelId = model.FieldValue("ChannelId")
            };
        }
    }
}
