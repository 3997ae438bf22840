namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// The result from translating shopping cart lines into entity.
    /// </summary>
    public class TranslateShoppingCartItemToEntityResult : TranslateDynamicsToEntityResult<CommerceCartLine>
    {
    }
}
