namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines TranslateListingPriceToEntityRequest.
    /// </summary>
    public class TranslateListingPriceToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }
}
