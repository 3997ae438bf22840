// Stand-in for the host's contact analytics interaction model: a visit (interaction) with its pages and their page
// events, each event carrying its custom values (the commerce payload).
using System;
using System.Collections.Generic;

namespace Sitecore.Analytics.Model
{
    /// <summary>
    /// Its page list starts empty, as the host's does.
    /// </summary>
    public class VisitData
    {
        public Guid InteractionId { get; set; }

        public Guid ContactId { get; set; }

        public int ContactVisitIndex { get; set; }

        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public Guid ChannelId { get; set; }

        public Guid? CampaignId { get; set; }

        public int TrafficType { get; set; }

        public int Value { get; set; }

        public int VisitPageCount { get; set; }

        public string Keywords { get; set; }

        public string ReferringSite { get; set; }

        public WhoIsInformation GeoData { get; set; }

        public List<PageData> Pages { get; set; } = new List<PageData>();
    }

    public class WhoIsInformation
    {
        public string BusinessName { get; set; }

        public string City { get; set; }

        public string Region { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }
    }

    public class PageData
    {
        public int VisitPageIndex { get; set; }

        public ItemData Item { get; set; } = new ItemData();

        public UrlData Url { get; set; } = new UrlData();

        public List<PageEventData> PageEvents { get; set; } = new List<PageEventData>();
    }

    /// <summary>
    /// The item a page showed.
    /// </summary>
    public class ItemData
    {
        public Guid Id { get; set; }
    }

    public class UrlData
    {
        public string Path { get; set; }

        public string QueryString { get; set; }
    }

    public class PageEventData
    {
        public Guid PageEventDefinitionId { get; set; }

        public string Name { get; set; }

        public DateTime DateTime { get; set; }

        public Guid ItemId { get; set; }

        public string Data { get; set; }

        public string DataKey { get; set; }

        public Dictionary<string, object> CustomValues { get; set; }
    }
}

namespace Sitecore.Analytics.Aggregation.Data.Model
{
    using Sitecore.Analytics.Model;

    public interface IVisitAggregationContext
    {
        VisitData Visit { get; }
    }
}
