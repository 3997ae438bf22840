using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource
{
    /// <summary>
    /// Data class for storing page event data. Also, for storing JSON BaseAnalyticsData.
    /// </summary>
    public class CommercePageEventData
    {
        /// <summary>
        /// Initializes a new instance of the CommercePageEventData class.
        /// </summary>
        /// <param name="visitData">Visit data.</param>
        /// <param name="pageData">Page data.</param>
        /// <param name="pageEventData">Page event data.</param>
        /// <param name="analyticsData">Analytics data.</param>
        public CommercePageEventData(VisitData visitData, PageData pageData, PageEventData pageEventData, BaseAnalyticsData analyticsData)
        {
            // Values are stored as given, with no null checks.
            this.VisitData = visitData;
            this.PageData = pageData;
            this.PageEventData = pageEventData;
            this.AnalyticsData = analyticsData;
        }

        /// <summary>
        /// Gets or sets the visit data.
        /// </summary>
        public VisitData VisitData { get; set; }

        /// <summary>
        /// Gets or sets the page data.
        /// </summary>
        public PageData PageData { get; set; }

        /// <summary>
        /// Gets or sets the page event data.
        /// </summary>
        public PageEventData PageEventData { get; set; }

        /// <summary>
        /// Gets or sets the analytics data.
        /// </summary>
        public BaseAnalyticsData AnalyticsData { get; set; }
    }
}
