using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines TranslateListingPriceToEntityResult.
    /// </summary>
    public class TranslateListingPriceToEntityResult : TranslateDynamicsToEntityResult<CommercePrice>
    {
    }
}
