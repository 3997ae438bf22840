using Sitecore.Commerce.Entities.GiftCards;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a result to translate the source object into a gift card entity.
    /// </summary>
    public class TranslateGiftCardToEntityResult : TranslateDynamicsToEntityResult<GiftCard>
    {
    }
}
