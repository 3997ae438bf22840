/*
 * Copies a Sitecore item's id, display name and connection fields onto the endpoint object from
 * EndpointLanvaRa.Instance.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers
{
  using System.Diagnostics.CodeAnalysis;
  using Sitecore.Data.Items;
  using Sitecore.Commerce.Routing.Mappers;
  using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;

  [ExcludeFromCodeCoverage]
  public class MapToEndpointWebApi : BaseMapper
  {
    public override object Map(object inObject)
    {
      var item = inObject as Item;
      if (item == null)
      {
        // Input that isn't an Item yields null rather than an exception.
        return null;
      }

      // Values are written onto the object that Instance returns, not onto one created here.
      var endpoint = EndpointLanvaRa.Instance;
      endpoint.SitecoreItemId = item.ID.ToString();
      endpoint.DisplayName = item.DisplayName;
      // Missing fields become null through MapLib.FieldValue.
      endpoint.Environment = MapLib.FieldValue(item, "Environment");
      endpoint.UserName = MapLib.FieldValue(item, "UserName");
      endpoint.Password = MapLib.FieldValue(item, "Password");
      endpoint.Host = MapLib.FieldValue(item, "Host");
      endpoint.SitecoreDatabase = MapLib.FieldValue(item, "SitecoreDatabase");

      return endpoint;
    }
  }
}
