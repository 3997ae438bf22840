/*
 * Supplies the cart for the adjustments report straight from the outcome data, and keeps all row
 * building inherited from PopulateAdjustmentsFromConnect.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    using Sitecore.Cintel.Reporting;
    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.OutcomeData;
    using Sitecore.Data;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
    public class PopulateAdjustmentsWithXdbData : PopulateAdjustmentsFromConnect
    {
        protected override Cart GetCart(ReportProcessorArgs args, ID definitionId, string userId, BaseOutcomeData outcomeData)
        {

            // An abandoned cart outcome yields its Cart. Every other definition is cast to
            // SubmittedOrderOutcomeData, so data of any other type throws InvalidCastException.
            if (definitionId == Constants.KnownItemIds.AbandonedCartOutcome)
            {
                return ((AbandonedCartOutcomeData)outcomeData).Cart;
            }

            return ((SubmittedOrderOutcomeData)outcomeData).Order;
        }
    }
}
