namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate the source object into a gift card.
    /// </summary>
    public class TranslateGiftCardToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }
}
