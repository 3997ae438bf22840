// Stand-in for the host's analytics aggregation: dimensions, their rows and common metrics, key transformers, and
// the aggregation run itself, which builds each dimension configured under experienceAnalytics/aggregation/dimensions
// (<dimension id type keyTransformer/>) and hands it every interaction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Analytics.Model;
using Sitecore.Configuration;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Schema;
using Sitecore.ExperienceAnalytics.Aggregation.Dimensions;
using Sitecore.ExperienceAnalytics.Api.Response.DimensionKeyTransformers;
using Sitecore.Globalization;

namespace Sitecore.ExperienceAnalytics.Aggregation.Data.Schema
{
    public class SegmentMetricsValue
    {
        public int Visits { get; set; }

        public int Value { get; set; }

        public int Count { get; set; }

        public int Pageviews { get; set; }

        public SegmentMetricsValue Clone()
        {
            return (SegmentMetricsValue)this.MemberwiseClone();
        }
    }
}

namespace Sitecore.ExperienceAnalytics.Aggregation.Data.Model
{
    public class DimensionData
    {
        public string DimensionKey { get; set; }

        public SegmentMetricsValue MetricsValue { get; set; }
    }
}

namespace Sitecore.ExperienceAnalytics.Aggregation.Dimensions
{
    public abstract class DimensionBase
    {
        protected DimensionBase(Guid dimensionId)
        {
            this.DimensionId = dimensionId;
        }

        public Guid DimensionId { get; private set; }

        public abstract IEnumerable<DimensionData> GetData(IVisitAggregationContext context);

        /// <summary>
        /// The metrics every row of one interaction starts from: one visit, the given count, and the
        /// interaction's value and page count.
        /// </summary>
        protected SegmentMetricsValue CalculateCommonMetrics(IVisitAggregationContext context, int count = 1)
        {
            return new SegmentMetricsValue { Visits = 1, Count = count, Value = context.Visit.Value, Pageviews = context.Visit.VisitPageCount };
        }
    }
}

namespace Sitecore.ExperienceAnalytics.Api.Response.DimensionKeyTransformers
{
    public interface IDimensionKeyTransformer
    {
        string Transform(string key, Language language);
    }
}

namespace Sitecore.ExperienceAnalytics.Aggregation
{
    public class VisitAggregationContext : IVisitAggregationContext
    {
        public VisitData Visit { get; set; }
    }

    /// <summary>
    /// One row as stored, with its key as a report shows it.
    /// </summary>
    public class AggregatedRow
    {
        public string Dimension { get; set; }

        public string Key { get; set; }

        public string TransformedKey { get; set; }

        public SegmentMetricsValue Metrics { get; set; }
    }

    public static class Aggregator
    {
        /// <summary>
        /// Runs every configured dimension over each interaction, then transforms each row's key with the
        /// dimension's key transformer (the key as is when it has none).
        /// </summary>
        public static List<AggregatedRow> Aggregate(IEnumerable<VisitData> interactions, Language language)
        {
            var rows = new List<AggregatedRow>();
            var dimensions = ConfigReader.Root.SelectNodes("experienceAnalytics/aggregation/dimensions/dimension").OfType<XmlElement>().ToList();
            foreach (var visit in interactions)
            {
                foreach (var node in dimensions)
                {
                    var type = Factory.GetType(node.GetAttribute("type"));
                    var dimension = (DimensionBase)Activator.CreateInstance(type, new Guid(node.GetAttribute("id")));
                    rows.AddRange(dimension.GetData(new VisitAggregationContext { Visit = visit })
                        .Select(d => new AggregatedRow { Dimension = type.Name, Key = d.DimensionKey, Metrics = d.MetricsValue }));
                }
            }

            foreach (var row in rows)
            {
                var transformer = dimensions.Where(d => Factory.GetType(d.GetAttribute("type")).Name == row.Dimension && d.HasAttribute("keyTransformer"))
                    .Select(d => (IDimensionKeyTransformer)Activator.CreateInstance(Factory.GetType(d.GetAttribute("keyTransformer")))).FirstOrDefault();
                row.TransformedKey = transformer == null ? row.Key : transformer.Transform(row.Key, language);
            }

            return rows;
        }
    }
}
