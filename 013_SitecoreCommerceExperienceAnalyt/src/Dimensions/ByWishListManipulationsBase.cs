namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  #region Using Directives

  using System.Collections.Generic;

  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Commerce.ExperienceAnalytics.Models;

  #endregion

  /// <summary>
  /// Represents ByWishListManipulationsBase dimension class;
  /// </summary>
  public abstract class ByWishListManipulationsBase : ByCartManipulationsBase
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ByWishListManipulationsBase"/> class.
    /// </summary>
    /// <param name="dimensionId">The dimension id.</param>
    protected ByWishListManipulationsBase(System.Guid dimensionId) : base(dimensionId)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the product lines to list.
    /// </summary>
    /// <param name="pageEventData">The page Event data.</param>
    /// <param name="cartLineList">The cart line list.</param>
    protected override void AddProductLinesToList(
      PageEventData pageEventData,
      List<CartLineModel> cartLineList)
    {
      // Wish list lines are wrapped as CartLineModel so the cart manipulation base can count them.
      // ForEach needs a non-null list from GetWishListLines.
      this.GetWishListLines(pageEventData).ForEach(
        p => cartLineList.Add(new CartLineModel(p)));
    }

    /// <summary>
    /// Gets the wish list lines from the context.
    /// </summary>
    /// <param name="pageEventData">The page Event data.</param>
    /// <returns>The list of <see cref="WishListLineAnalyticsData"/> objects.</returns>
    protected abstract List<WishListLineAnalyticsData> GetWishListLines(
      PageEventData pageEventData);

    #endregion
  }
}
