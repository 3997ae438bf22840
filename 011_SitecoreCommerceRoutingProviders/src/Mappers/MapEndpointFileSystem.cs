/*
 * Maps an item model to a file-system endpoint holding its display name, item id and "Root Path"
 * field.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers
{
  using System;
  using Sitecore.Commerce.Routing.Endpoints;
  using Sitecore.Commerce.Routing.Mappers;
  using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
  using Sitecore.Services.Core.Model;
  using Endpoint = Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints.CommerceEndpointFileSystem;

  public class MapEndpointFileSystem : BaseMapper
  {
    public override object Map(object item)
    {
      var inItem = item as ItemModel;

      if (inItem == null)
      {
        // Any input that isn't an ItemModel, null included, is rejected here instead of returning
        // null.
        throw new Exception("Invalid ItemModel passed in to map");
      }

      // Each value is null when its entry is missing or isn't a string.
      Endpoint endpoint = new Endpoint
      {
        DisplayName = inItem["DisplayName"] as string,
        SitecoreItemId = inItem["ItemID"] as string,
        RootPath = MapLib.FieldValue(inItem, "Root Path")
      };

      return endpoint;
    }
  }
}
