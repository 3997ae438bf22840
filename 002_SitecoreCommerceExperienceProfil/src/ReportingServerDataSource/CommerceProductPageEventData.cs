using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource
{
    /// <summary>
    /// An extended <see cref="CommercePageEventData"/> class containing a product ID.
    /// </summary>
    public class CommerceProductPageEventData : CommercePageEventData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommerceProductPageEventData"/> class.
        /// </summary>
        /// <param name="visitData">Visit data.</param>
        /// <param name="pageData">Page data.</param>
        /// <param name="pageEventData">Page event data.</param>
        /// <param name="analyticsData">Analytics data.</param>
        /// <param name="productId">Product ID.</param>
        public CommerceProductPageEventData(VisitData visitData, PageData pageData, PageEventData pageEventData, BaseAnalyticsData analyticsData, string productId) :
            base(visitData, pageData, pageEventData, analyticsData)
        {
            // Set after the base constructor, which stores the event data given.
            this.ProductId = productId;
        }

        /// <summary>
        /// Gets or sets the Product ID.
        /// </summary>
        public string ProductId { get; set; }
    }
}
