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
  /// Represents by sort options dimension class.
  /// </summary>
  public class BySortOptions : ConnectDimensionBase
  {
    #region Fields
    
    /// <summary>
    /// The ProductSorting page event definition id.
    /// </summary>
    private static readonly Guid ProductSortingPageEventId = KnownPageEventIds.ProductSorting.ToGuid();
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the BySortOptions class; 
    /// that corresponds to a certain dimension.
    /// </summary>
    /// <param name="dimensionId">The dimension Id.</param>
    public BySortOptions(Guid dimensionId)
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

      // A null metrics value stops the visit before any sort events are read.
      SegmentMetricsValue metrics = this.CalculateCommonMetrics(context);
      if (metrics == null)
      {
        yield break;
      }

      List<ProductSortingModel> sortParamsList = this.GetSortOptions(context.Visit.Pages);

      // Rows are keyed on ProductSortingModel.GetKey, so events that produce the same key are
      // counted together.
      var enumerable = sortParamsList.GroupBy(k => k.GetKey());

      foreach (IGrouping<string, ProductSortingModel> keyValuePair in enumerable)
      {
        SegmentMetricsValue metricsValue = metrics.Clone();
        // Count is the number of events in the group. Example: three sorts with one key and one
        // with another give rows of 3 and 1.
        metricsValue.Count = keyValuePair.Count();

        yield return new DimensionData
        {
          DimensionKey = keyValuePair.Key,
          MetricsValue = metricsValue
        };
      }
    }

    /// <summary>
    /// Converts list of <see cref="PageData"/>to list of <see cref="ProductSortingModel"/> objects.
    /// </summary>
    /// <param name="pageDataList">The page data list.</param>
    /// <returns>List of product sorting models.</returns>
    protected virtual List<ProductSortingModel> GetSortOptions(List<PageData> pageDataList)
    {
      var list = new List<ProductSortingModel>();
      foreach (PageData pageData in pageDataList)
      {
        // Pages without events are skipped so the filter below never runs on a null collection.
        if (pageData.PageEvents == null || !pageData.PageEvents.Any())
        {
          continue;
        }

        foreach (PageEventData pageEventData in pageData.PageEvents.Where(data => data.PageEventDefinitionId == ProductSortingPageEventId))
        {
          ProductSortingAnalyticsData analyticsData = new ProductSortingAnalyticsData();
          // Unlike the search dimension, CustomValues is passed without a null check, so how null
          // is handled rests on Deserialize.
          analyticsData.Deserialize(pageEventData.CustomValues);
          list.Add(new ProductSortingModel(analyticsData));
        }
      }

      return list;
    }

    #endregion
  }
}
