/*
 * Supplies ByCatalogItemVisitedBase with what it needs to count product detail page visits: the
 * page event definition to look for, and a way to turn one such event into a CatalogItemModel.
 */
using System;
using Sitecore.Analytics.Aggregation.Data.Model;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.ExperienceAnalytics.Models;
using Sitecore.Diagnostics;
using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
using Constants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
    using Constants = Sitecore.Commerce.Constants;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ByProduct")]
    public class ByProductVisited : ByCatalogItemVisitedBase
    {
        public ByProductVisited(Guid dimensionId)
            : base(dimensionId)
        {
        }

        public override Guid GetPageEventDefinitionId()
        {
            return Constants.KnownPageEventIds.VisitedProductDetailPage.ToGuid();
        }

        public override CatalogItemModel GetCatalogItemModel(PageEventData pageEventData)
        {
            var productData = new VisitedProductDetailsPageAnalyticsData();
            // The product id comes from the event's deserialized custom values, while the item id
            // is taken directly from the event itself.
            productData.Deserialize(pageEventData.CustomValues);

            return new CatalogItemModel(pageEventData.ItemId, productData.ProductId);
        }
    }
}
