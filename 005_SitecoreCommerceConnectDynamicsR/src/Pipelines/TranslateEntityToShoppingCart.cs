namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// Request for translating a CommerceCart into a back office shopping cart.
    /// </summary>
    public class TranslateEntityToShoppingCartRequest : TranslateEntityToDynamicsRequest<CommerceCart>
    {
    }

    /// <summary>
    /// The result of translating a CommerceCart into a back office shopping cart.
    /// </summary>
    public class TranslateEntityToShoppingCartResult : TranslateEntityToDynamicsResult
    {
    }
}
