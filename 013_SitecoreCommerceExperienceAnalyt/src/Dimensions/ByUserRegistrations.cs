namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.AnalyticsData;
  using static Sitecore.Commerce.Constants;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Diagnostics;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
  using Sitecore.ExperienceAnalytics.Aggregation.Dimensions;

  #endregion

  /// <summary>
  /// Represents by user registration class.
  /// </summary>
  public class ByUserRegistrations : ConnectDimensionBase
  {
    #region Fields

    /// <summary>
    /// The User account created Page Event definition Id.
    /// </summary>
    private static readonly Guid UserAccountCreatedPageEventId = KnownPageEventIds.UserAccountCreated.ToGuid();

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ByUserRegistrations class;
    /// that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public ByUserRegistrations(Guid dimensionId)
      : base(dimensionId)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets enumerable of dimension data.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>Enumerable of dimension data.</returns>
    public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
    {
      Assert.ArgumentNotNull(context, "context");
      Assert.IsNotNull(context.Visit, "visit");

      // A null metrics value means this visit adds no registration rows.
      SegmentMetricsValue metrics = this.CalculateCommonMetrics(context);
      if (metrics == null)
      {
        yield break;
      }

      List<UserModel> users = this.GetUserRegistration(context.Visit.Pages);

      // Users are grouped on UserModel.GetKey, so registrations with the same key merge into one
      // row.
      var enumerable = users.GroupBy(f => f.GetKey());

      foreach (IGrouping<string, UserModel> keyValuePair in enumerable)
      {
        SegmentMetricsValue metricsValue = metrics.Clone();
        // The row count is the number of registration events sharing that key.
        metricsValue.Count = keyValuePair.Count();

        yield return new DimensionData
        {
          DimensionKey = keyValuePair.Key,
          MetricsValue = metricsValue
        };
      }
    }

    /// <summary>
    /// Gets the user model list.
    /// </summary>
    /// <param name="pageDataList">The page data list.</param>
    /// <returns>List of user models.</returns>
    protected virtual List<UserModel> GetUserRegistration(List<PageData> pageDataList)
    {
      var customObjectList = new List<UserModel>();
      foreach (PageData pageData in pageDataList)
      {
        // Pages without events are skipped before filtering by the account created event id.
        if (pageData.PageEvents == null || !pageData.PageEvents.Any())
        {
          continue;
        }

        foreach (PageEventData pageEventData in pageData.PageEvents.Where(data => data.PageEventDefinitionId == UserAccountCreatedPageEventId))
        {
          var analyticsData = new UserAnalyticsData();
          // CustomValues is passed as is; whether null is accepted is up to Deserialize.
          analyticsData.Deserialize(pageEventData.CustomValues);
          customObjectList.Add(new UserModel(analyticsData));
        }
      }

      return customObjectList;
    }

    #endregion
  }
}
