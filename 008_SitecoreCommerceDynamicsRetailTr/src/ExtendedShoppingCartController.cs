namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;

    /// <summary>
    /// The shopping cart controller the transaction service creates for its cart operations.
    /// </summary>
    public class ExtendedShoppingCartController : ShoppingCartController
    {
    }
}
