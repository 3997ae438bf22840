/*
 * Counts how often each culture was chosen during a visit. GetData computes the common metrics and
 * reads the culture string from every CultureChosen page event. It groups the strings by exact
 * value and yields one row per culture, with Count set to its occurrences. A visit without common
 * metrics yields nothing.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Commerce;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Analytics.Aggregation.Data.Model;
  using Sitecore.Analytics.Model;
  using Sitecore.Commerce.ExperienceAnalytics.Models;
  using Sitecore.Commerce.ExperienceAnalytics.Extensions;
  using Sitecore.Diagnostics;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;

  public class ByCultureSelected : ConnectDimensionBase
  {
    /// <summary>
    /// The event id is resolved once per type and shared by every instance.
    /// </summary>
    private static readonly Guid CultureChosenPageEventId = Constants.KnownPageEventIds.CultureChosen.ToGuid();

    public ByCultureSelected(Guid dimensionId)
      : base(dimensionId)
    {
    }

    public override IEnumerable<DimensionData> GetData(IVisitAggregationContext context)
    {
      Assert.ArgumentNotNull(context, nameof(context));
      Assert.IsNotNull(context.Visit, "visit");

      var metrics = CalculateCommonMetrics(context);
      if (metrics == null)
      {
        yield break;
      }

      var cultures = GetChosenCultures(context.Visit.Pages);
      // Grouping uses default string equality, so cultures spelled "en-US", "en-US" and "da" give
      // two rows, counted 2 and 1. A different letter case makes a separate row.
      foreach (var cartLineGroup in cultures.GroupBy(c => c))
      {
        var cultureChosenMetrics = metrics.Clone();
        cultureChosenMetrics.Count = cartLineGroup.Count();

        yield return new DimensionData()
        {
          DimensionKey = cartLineGroup.Key,
          MetricsValue = cultureChosenMetrics
        };
      }
    }

    protected virtual List<string> GetChosenCultures(List<PageData> pageDataList)
    {
      var cultures = new List<string>();
      foreach (var pageData in pageDataList)
      {
        // Pages whose event list is null or empty are skipped.
        if (pageData.PageEvents != null && pageData.PageEvents.Any())
        {
          foreach (var pageEventData in pageData.PageEvents)
          {
            if (pageEventData.PageEventDefinitionId == CultureChosenPageEventId)
            {
              var analyticsData = new CultureChosenAnalyticsData();
              // The chosen culture is deserialized from the event's custom values.
              analyticsData.Deserialize(pageEventData.CustomValues);
              cultures.Add(analyticsData.Culture);
            }
          }
        }
      }

      return cultures;
    }
  }
}
