/*
 * Reads the report cart straight from the outcome data, taking the submitted order for a purchase
 * outcome and the abandoned cart otherwise, and builds rows as the base processor does. Defining
 * CODE_ANALYSIS keeps the SuppressMessage attribute below in effect.
 */
#define CODE_ANALYSIS

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
  using System.Diagnostics.CodeAnalysis;
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.Entities.Carts;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb")]
  public class PopulateCartLinesWithXdbData : PopulateCartLinesFromConnect
  {
    public PopulateCartLinesWithXdbData()
    {
    }

    protected override Cart GetCart(ReportProcessorArgs args, Sitecore.Data.ID definitionId, string userId, Sitecore.Commerce.OutcomeData.BaseOutcomeData outcomeData)
    {
      if (definitionId == Constants.KnownItemIds.ProductPurchaseOutcome)
      {
        return ((Sitecore.Commerce.OutcomeData.SubmittedOrderOutcomeData)outcomeData).Order;
      }

      // Any other definition id is treated as abandoned-cart data, and outcome data of another
      // type makes this cast throw InvalidCastException.
      return ((Sitecore.Commerce.OutcomeData.AbandonedCartOutcomeData)outcomeData).Cart;
    }
  }
}
