namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using Newtonsoft.Json;
  using global::CommerceServer.Core.Catalog;

  /// <summary>
  /// Defines a Dynamics wish list processor.
  /// </summary>
  public class DynamicsWishListProcessor : DynamicsPipelineServiceProcessor<IExtendedWishListServiceChannel>
  {
    /// <summary>
    /// Translates the wish list lines entity to commerce server wish list lines entity.
    /// </summary>
    /// <param name="lines">The lines.</param>
    /// <returns>Returns the collection of the list to be updated on dynamics server.</returns>
    protected virtual IEnumerable<Listing> TranslateWishListLineListing(IEnumerable<Commerce.Entities.WishLists.WishListLine> lines)
    {
      // Each request line whose product is a CommerceCartProduct becomes one listing in input order,
      // so an empty input yields an empty array sent to the service.
      var listLines = new List<Listing>();
      foreach (var wishListLine in lines)
      {
        var productMetadata = string.Empty;
        var product = wishListLine.Product as CommerceCartProduct;
        if (product == null)
        {
          continue;
        }

        // Product metadata is only built when the line product is a CommerceCartProduct with a
        // catalog and id; otherwise the listing carries an empty ProductDetails string.
        if (product != null && product.ProductCatalog != null && product.ProductId != null)
        {
          Product commerceServerProduct = this.GetProduct(product.ProductCatalog, product.ProductId);

          if (commerceServerProduct != null)
          {
            // Get Variant Selection and encode it as json 
            productMetadata = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "SC_ProductId", product.ProductId },
                    { "SC_VariantId", product.ProductVariantId },
                    { "SC_ProductCatalog", product.ProductCatalog },
                    { "SC_ProductCategory", product.ProductCategory }
                });
          }
        }

        // The listing id is the variant id when one is set, else the product id; both must parse
        // as a 64-bit integer, e.g. "12345" becomes 12345, and a non-numeric id throws a
        // FormatException rather than an ArgumentException.
        var item = new Listing()
        {
          ListingId = string.IsNullOrEmpty(product.ProductVariantId) ? Convert.ToInt64(product.ProductId, CultureInfo.InvariantCulture) : Convert.ToInt64(product.ProductVariantId, CultureInfo.InvariantCulture),
          Quantity = (int)wishListLine.Quantity,
          ProductDetails = productMetadata
        };

        listLines.Add(item);
      }

      return listLines;
    }
  }
}
