/*
 * Describes a store with its address, name, coordinates and distance, each kept in the mapped
 * entity's property bag by name.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores
{
  using System;
  using System.Globalization;
  using Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Entities;

  [Serializable]
  public class Store : MappedEntity
  {
    public CommerceParty Address
    {
      get { return this.GetPropertyValue("Address") as CommerceParty; }
      set { this.SetPropertyValue("Address", value); }
    }

    public string Name
    {
      get { return this.GetPropertyValue("Name") as string; }
      set { this.SetPropertyValue("Name", value); }
    }

    public decimal Latitude
    {
      get
      {
        // The stored value may be of any type; it is formatted with the invariant culture and
        // parsed back, so a stored double 47.5 reads as 47.5m, while a missing or unparsable value
        // reads as 0.
        var number = this.GetPropertyValue("Latitude");

        if (number == null)
        {
          return 0;
        }

        decimal latitude;
        // NumberStyles.Any also admits signs, thousands separators, exponents and currency symbols
        // while parsing.
        bool success = decimal.TryParse(Convert.ToString(number, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out latitude);

        if (!success)
        {
          return 0;
        }

        return latitude;
      }
      set { this.SetPropertyValue("Latitude", value); }
    }

    public decimal Longitude
    {
      get
      {
        // Read the same way as Latitude, so null or unparsable values read as 0.
        var number = this.GetPropertyValue("Longitude");

        if (number == null)
        {
          return 0;
        }

        decimal longitude;
        bool success = decimal.TryParse(Convert.ToString(number, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out longitude);

        if (!success)
        {
          return 0;
        }

        return longitude;
      }
      set { this.SetPropertyValue("Longitude", value); }
    }

    public string Distance
    {
      // Kept as text exactly as stored, with no conversion.
      get { return this.GetPropertyValue("Distance") as string; }
      set { this.SetPropertyValue("Distance", value); }
    }
  }
}
