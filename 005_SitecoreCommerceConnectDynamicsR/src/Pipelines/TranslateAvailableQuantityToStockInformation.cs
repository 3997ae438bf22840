/*
 * Request and result pair for translating available quantity into stock information. The request
 * keeps its inventory products in the Properties bag under "Products". The result is typed to
 * CommerceStockInformation.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using System.Collections.Generic;

  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
  using Sitecore.Commerce.Entities.Inventory;
  using Sitecore.Diagnostics;

  public class TranslateAvailableQuantityToStockInformationRequest : TranslateDynamicsToEntityRequest
  {
    #region Properties

    /// <summary>
    /// The getter uses an as-cast, so a stored value of any other type reads back as null.
    /// </summary>
    public IEnumerable<InventoryProduct> Products
    {
      get
      {
        return this.Properties["Products"] as IEnumerable<InventoryProduct>;
      }

      set
      {
        this.Properties["Products"] = value;
      }
    }

    #endregion Properties

    #region Constructors

    public TranslateAvailableQuantityToStockInformationRequest(IEnumerable<InventoryProduct> products)
    {
      // Null is rejected, but an empty sequence is accepted and stored as is.
      Assert.ArgumentNotNull(products, "products");

      this.Products = products;
    }

    #endregion Constructors
  }

  public class TranslateAvailableQuantityToStockInformationResult : TranslateDynamicsToEntityResult<CommerceStockInformation>
  {
    #region Constructors

    public TranslateAvailableQuantityToStockInformationResult()
    {
    }

    #endregion Constructors
  }
}
