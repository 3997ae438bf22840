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
  using Sitecore.Diagnostics;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
  using Sitecore.ExperienceAnalytics.Aggregation.Dimensions;

  #endregion

  /// <summary>
  /// Represents by search terms dimension class.
  /// </summary>
  public class BySearchTerms : ConnectDimensionBase
  {
    #region Fields

    /// <summary>
    /// The Search page event definition id.
    /// </summary>
    private static readonly Guid SearchPageEventId = KnownPageEventIds.Search.ToGuid();

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the BySearchTerms class; that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public BySearchTerms(Guid dimensionId) : base(dimensionId)
    {
    }

    #endregion

    /// <summary>
    /// Checks if next computation can be done.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="searchTermList">The search term list.</param>
    /// <returns>True if yes; otherwise false.</returns>
    public virtual bool CanProceed(
      IVisitAggregationContext context,
      List<SearchAnalyticsData> searchTermList)
    {
      // An empty list ends GetData with no rows, so a visit without search events produces nothing
      // for this dimension.
      return searchTermList != null && searchTermList.Count > 0;
    }

    #region Methods

    /// <summary>
    /// Gets enumerable of dimension data.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <returns>
    /// Enumerable of dimension data.
    /// </returns>
    public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
    {
      // Both asserts run only when enumeration starts, because GetData is an iterator; calling it
      // alone throws nothing.
      Assert.ArgumentNotNull(context, "context");
      Assert.IsNotNull(context.Visit, "visit");

      // A null metrics value means the visit is not counted, so no rows are produced for it.
      SegmentMetricsValue metrics = this.CalculateCommonMetrics(context);
      if (metrics == null)
      {
        yield break;
      }

      List<SearchAnalyticsData> searchTermList = this.GetSearchTerms(context.Visit.Pages);

      // CanProceed is virtual, so a subclass can add its own conditions for skipping a visit.
      if (!this.CanProceed(context, searchTermList))
      {
        yield break;
      }

      List<DimensionData> dimensionData = this.GetDimensionData(searchTermList, metrics);
      foreach (DimensionData data in dimensionData)
      {
        yield return data;
      }
    }

    /// <summary>
    /// Gets the dimension data.
    /// </summary>
    /// <param name="searchTermList">The search term list.</param>
    /// <param name="metrics">The metrics.</param>
    /// <returns>List of <see cref="DimensionData"/> objects.</returns>
    public virtual List<DimensionData> GetDimensionData(List<SearchAnalyticsData> searchTermList, SegmentMetricsValue metrics)
    {
      // Terms are grouped by exact string, so terms differing only in case or spacing become
      // separate rows.
      var enumerable = searchTermList.GroupBy(s => s.SearchTerm);

      var dataList = new List<DimensionData>();
      foreach (IGrouping<string, SearchAnalyticsData> keyValuePair in enumerable)
      {
        // Each row gets its own clone, so setting Count here never changes the shared metrics or
        // another row.
        SegmentMetricsValue metricsValue = metrics.Clone();
        // The cloned Count is reset before summing, so the row holds only hits for this term.
        // Example: hits of 3 and 2 for one term give Count 5.
        metricsValue.Count = 0;
        foreach (SearchAnalyticsData data in keyValuePair)
        {
          metricsValue.Count += data.NumberOfHits;
        }

        DimensionData dimensionData = new DimensionData
        {
          DimensionKey = keyValuePair.Key,
          MetricsValue = metricsValue
        };

        dataList.Add(dimensionData);
      }

      return dataList;
    }

    /// <summary>
    /// Gets the list of <see cref="SearchAnalyticsData"/> objects from <see cref="PageData"/> objects.
    /// </summary>
    /// <param name="pageDataList">The page data list.</param>
    /// <returns>List of <see cref="SearchAnalyticsData"/> objects.</returns>
    protected virtual List<SearchAnalyticsData> GetSearchTerms(List<PageData> pageDataList)
    {
      var list = new List<SearchAnalyticsData>();
      foreach (PageData pageData in pageDataList)
      {
        // Pages without events are skipped rather than failing on the filter below.
        if (pageData.PageEvents == null || !pageData.PageEvents.Any())
        {
          continue;
        }

        foreach (
          PageEventData pageEventData in pageData.PageEvents.Where(data => data.PageEventDefinitionId == SearchPageEventId))
        {
          // Search events that carry no custom values are dropped instead of being deserialized.
          if (pageEventData.CustomValues == null)
          {
            continue;
          }

          SearchAnalyticsData analyticsData = new SearchAnalyticsData();
          analyticsData.Deserialize(pageEventData.CustomValues);
          list.Add(analyticsData);
        }
      }

      return list;
    }

    #endregion
  }
}
