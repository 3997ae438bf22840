using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Model;
using Sitecore.ExperienceAnalytics.Aggregation;

namespace Example
{
    /// <summary>
    /// aggregate &lt;visits.json&gt;: hands each interaction in the file (pages, page events and their
    /// custom values) to every configured analytics dimension, as the host's aggregation does, and returns
    /// one line per row: dimension, key as stored, key as its transformer shows it in the context
    /// language, and the row's metrics.
    /// </summary>
    public static class AggregateCommand
    {
        public static object Run(string[] args)
        {
            return Aggregator.Aggregate(Program.ReadInput<List<VisitData>>(args[0]), Sitecore.Context.Language)
                .Select(r => string.Format("{0}: {1} => {2} (Count {3}, Value {4}, Visits {5}, Pageviews {6})", r.Dimension, r.Key, r.TransformedKey, r.Metrics.Count, r.Metrics.Value, r.Metrics.Visits, r.Metrics.Pageviews));
        }
    }
}
