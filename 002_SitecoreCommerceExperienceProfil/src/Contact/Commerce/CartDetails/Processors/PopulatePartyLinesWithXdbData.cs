/*
 * Supplies the cart for the party lines report straight from the outcome data, and keeps the
 * inherited row building.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using Sitecore.Cintel.Reporting;
    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.OutcomeData;
    using Sitecore.Data;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
    public class PopulatePartyLinesWithXdbData : PopulatePartyLinesFromConnect
    {
        protected override Cart GetCart(ReportProcessorArgs args, ID definitionId, string userId, BaseOutcomeData outcomeData)
        {

            // Only a product purchase outcome is read as a submitted order. Every other definition
            // is cast to AbandonedCartOutcomeData, so data of any other type throws
            // InvalidCastException.
            if (definitionId == Constants.KnownItemIds.ProductPurchaseOutcome)
            {
                return ((SubmittedOrderOutcomeData)outcomeData).Order;
            }

            return ((AbandonedCartOutcomeData)outcomeData).Cart;
        }
    }
}
