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
  /// Represents by wish list additions dimension class.
  /// </summary>
  public class ByWishListAdditions : ByWishListManipulationsBase
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the ByWishListAdditions class; that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public ByWishListAdditions(Guid dimensionId)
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
      // Selects the lines added to wish list event, which the base dimension uses to pick events
      // to read.
      return KnownPageEventIds.LinesAddedToWishList.ToGuid();
    }

    #endregion

    /// <summary>
    /// Gets the product lines from the context.
    /// </summary>
    /// <param name="pageEventData">The page Event data.</param>
    /// <returns>The list of <see cref="WishListLineAnalyticsData"/> objects.</returns>
    protected override List<WishListLineAnalyticsData> GetWishListLines(PageEventData pageEventData)
    {
      // The payload type must match the event id above, or the lines will not deserialize as added
      // lines.
      var analyticsData = new LinesAddedToWishListAnalyticsData();

      analyticsData.Deserialize(pageEventData.CustomValues);

      // The returned list is enumerated by the base class, which calls ForEach on it.
      return analyticsData.WishListLines;
    }
  }
}
