/*
 * Supplies the SDK configuration's current culture by reading the culture id from the request
 * cookie through Utilities. The service and GetUserEmail each create a fresh instance.
 */
namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;

    [ExcludeFromCodeCoverage]
    public class ServiceConfiguration : IConfiguration
    {
        /// <summary>
        /// Gets the current culture.
        /// </summary>
        /// <returns>Current culture.</returns>
        public string GetCurrentCulture()
        {
            // Nothing is cached, so each call sees the cookie value of the current request.
            return Utilities.GetCultureIdFromCookie();
        }
    }
}
