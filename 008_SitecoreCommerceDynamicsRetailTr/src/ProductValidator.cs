/*
 * Implements IProductValidator with a validation method that accepts any product details string
 * and returns without checking or throwing.
 */
namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;

    [ExcludeFromCodeCoverage]
    public class ProductValidator : IProductValidator
    {
        /// <summary>
        /// Validate Product Details.
        /// </summary>
        /// <param name="productDetails">Product Details</param>
        public void ValidateProductDetails(string productDetails)
        {
        }
    }
}
