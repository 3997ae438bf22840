using System;
using System.Linq;
using Sitecore.Commerce.AnalyticsData;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartOperations.Processors
{
  public partial class PopulateCartOperationsWithXdbData
  {
    /// <summary>
    /// Gets the product name of a changed line from the cart line it holds, else from the event's cart line
    /// with the same product id.
    /// </summary>
    /// <param name="linesData">The cart lines event data.</param>
    /// <param name="lineData">The changed line.</param>
    /// <returns>The product name, or the no-data text.</returns>
    protected virtual string GetProductName(CartLinesAnalyticsData linesData, CartLineAnalyticsData lineData)
    {
      var cartLine = linesData.Cart?.Lines.FirstOrDefault(l => l.Product != null && string.Equals(l.Product.ProductId, lineData.ProductId, StringComparison.OrdinalIgnoreCase));
      return GetColumnStringValue(lineData.CartLine?.Product?.ProductName ?? cartLine?.Product.ProductName);
    }
  }
}
