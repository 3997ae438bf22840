namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Request for translating a back office shopping cart item into a CommerceCartLine.
    /// </summary>
    public class TranslateShoppingCartItemToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }
}
