namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  #region Using directives

  using System;
  using System.Collections.Generic;

  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.AnalyticsData;
  using static Sitecore.Commerce.Constants;

  #endregion

  /// <summary>
  /// Represents by wish list removals dimension class.
  /// </summary>
  public class ByWishListRemovals : ByWishListManipulationsBase
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ByWishListRemovals class; that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public ByWishListRemovals(Guid dimensionId)
      : base(dimensionId)
    {
    }
    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Gets pages Event definition id.
    /// </summary>
    /// <returns>
    /// The Page Event definition id.
    /// </returns>
    public override Guid GetPageEventDefinitionId()
    {
      // Selects the lines removed from wish list event that the base dimension filters on.
      return KnownPageEventIds.LinesRemovedFromWishList.ToGuid() ;
    }

    #endregion

    /// <summary>
    /// Gets the product lines from the context.
    /// </summary>
    /// <param name="pageEventData">The page Event data.</param>
    /// <returns>The list of <see cref="WishListLineAnalyticsData"/> objects.</returns>
    protected override List<WishListLineAnalyticsData> GetWishListLines(PageEventData pageEventData)
    {
      // The payload type must match the removal event id, or the lines will not deserialize.
      var analyticsData = new LinesRemovedFromWishListAnalyticsData();

      analyticsData.Deserialize(pageEventData.CustomValues);

      // The base class calls ForEach on this list, so it must not be null.
      return analyticsData.WishListLines;
    }
  }
}
