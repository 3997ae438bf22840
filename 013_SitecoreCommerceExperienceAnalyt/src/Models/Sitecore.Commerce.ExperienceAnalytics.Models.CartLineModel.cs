/*
 * Identifies a cart or wish list line by its product id and, where one can be found, its Sitecore
 * product item id. GetKey joins the two values as item_product.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Models
{
  using System;
  using System.Globalization;
  using System.Linq;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Data;
  using Sitecore.Diagnostics;

  public class CartLineModel
  {
    public CartLineModel(CartLineAnalyticsData data, Cart cart)
    {
      Assert.ArgumentNotNull(data, "data");
      ProductId = data.ProductId;

      // The first cart line whose product id matches, ignoring case, supplies the item id.
      if (!string.IsNullOrWhiteSpace(ProductId) && cart != null && cart.Lines != null)
      {
        var cartLine = cart.Lines.Where(l => l.Product != null && ProductId.Equals(l.Product.ProductId, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        if (cartLine != null)
        {
          ItemId = cartLine.Product.SitecoreProductItemId;
        }
      }

      // When the cart gives no item id, the line carried by the event is used as a fallback.
      if (ItemId == null && data.CartLine != null && data.CartLine.Product != null)
      {
        ItemId = data.CartLine.Product.SitecoreProductItemId;
      }
    }

    /// <summary>
    /// Wish list lines never set ItemId, so their key always starts with the Missing marker.
    /// </summary>
    public CartLineModel(WishListLineAnalyticsData data)
    {
      Assert.ArgumentNotNull(data, "data");
      ProductId = data.ProductId;
    }

    public string ProductId { get; set; }

    public ID ItemId { get; set; }

    /// <summary>
    /// A null ItemId is written as Constants.Keys.Missing, and the product id is trimmed, so " P1 "
    /// with no item gives Missing_P1.
    /// </summary>
    public string GetKey() => string.Format(CultureInfo.InvariantCulture, "{0}_{1}", ItemId == null ? Constants.Keys.Missing : ItemId?.ToString(), ProductId.Trim());
  }
}
