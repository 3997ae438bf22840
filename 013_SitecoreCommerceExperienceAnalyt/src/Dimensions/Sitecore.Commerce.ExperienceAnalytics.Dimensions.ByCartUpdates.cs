/*
 * Counts cart updates per cart line key by choosing the LinesUpdatedFromCart page event for the
 * shared cart base class.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using Sitecore.Commerce;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public class ByCartUpdates : ByCartManipulationsBase
  {
    public ByCartUpdates(Guid dimensionId)
      : base(dimensionId)
    {
    }

    /// <summary>
    /// This id decides which page events the base class collects and groups.
    /// </summary>
    public override Guid GetPageEventDefinitionId() => Constants.KnownPageEventIds.LinesUpdatedFromCart.ToGuid();
  }
}
