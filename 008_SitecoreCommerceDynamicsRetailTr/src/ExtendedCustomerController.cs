namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;

    /// <summary>
    /// The customer controller the transaction service creates for its customer operations.
    /// </summary>
    public class ExtendedCustomerController : CustomerController
    {
    }
}
