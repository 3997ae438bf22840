/*
 * Extends a store with the stock information of products available there.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores
{
  using System;
  using System.Collections.Generic;
  using Commerce.Connect.CommerceServer.Inventory.Models;

  [Serializable]
  public class StoreAvailability : Store
  {
    public StoreAvailability()
    {
      // Seeds an empty list, which passes the getter's IReadOnlyCollection cast, so a new instance
      // reads as empty rather than null.
      this.ProductAvailabilities = new List<CommerceStockInformation>();
    }

    public IReadOnlyCollection<CommerceStockInformation> ProductAvailabilities
    {
      get
      {
        return this.GetPropertyValue("ProductAvailabilities") as IReadOnlyCollection<CommerceStockInformation>;
      }
      set
      {
        this.SetPropertyValue("ProductAvailabilities", value);
      }
    }
  }
}
