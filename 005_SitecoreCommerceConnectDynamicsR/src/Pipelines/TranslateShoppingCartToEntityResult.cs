namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// TranslateShoppingCartToEntityResult that holds values of CartLine.
    /// </summary>
    public class TranslateShoppingCartToEntityResult : TranslateDynamicsToEntityResult<CommerceCart>
    {
    }
}
