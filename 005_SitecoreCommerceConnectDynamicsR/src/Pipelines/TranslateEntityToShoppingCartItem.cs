namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// Request for translating a CommerceCartLine into a back office cart item.
    /// </summary>
    public class TranslateEntityToShoppingCartItemRequest : TranslateEntityToDynamicsRequest<CommerceCartLine>
    {
    }

    /// <summary>
    /// The result of translating a CommerceCartLine into a back office cart item.
    /// </summary>
    public class TranslateEntityToShoppingCartItemResult : TranslateEntityToDynamicsResult
    {
    }
}
