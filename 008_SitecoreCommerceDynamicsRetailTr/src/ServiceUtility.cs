namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    [ExcludeFromCodeCoverage]
    internal class ServiceUtility : ServiceUtilityBase
    {
        /// <summary>
        /// Sets the SSL certificate policy.
        /// </summary>
        public void SetSslCertPolicy()
        {
            // Replaces the AppDomain-wide callback, which affects every outgoing HTTPS call in the
            // process. A server certificate is accepted only when there are no policy errors.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
        }  

        /// <summary>
        /// Gets the culture.
        /// </summary>
        /// <returns>Culture value.</returns>
        public override string GetCulture()
        {
            return Utilities.GetCultureIdFromCookie();
        }

        /// <summary>
        /// Gets the current customer id.
        /// </summary>
        /// <param name="isMandatory">If set to <c>true</c> [is mandatory].</param>
        /// <returns>Customer Id.</returns>
        public override string GetCurrentCustomerId(bool isMandatory)
        {
            // isMandatory is ignored. The result is whatever the customer cookie holds.
            return Utilities.GetCustomerIdFromCookie();
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <returns>A newly generated unique name.</returns>
        public override string GetUserName()
        {
            // A new GUID on each call, so two calls never return the same name.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Clears the checkout cart identifier in persistence storage.
        /// </summary>
        public override void ClearCheckoutCartIdInPersistenceStorage()
        {
            // Only the anonymous-session cookie is cleared.
            Utilities.ClearCheckoutCartIdResponseCookies(SessionType.Anonymous);
        }

        /// <summary>
        /// Sets the identifier of the cart in persistence storage.
        /// </summary>
        /// <param name="sessionType">Session type.</param>
        /// <param name="cartType">Cart type.</param>
        /// <param name="cartId">Cart identifier.</param>
        public override void SetCartIdInPersistenceStorage(SessionType sessionType, CartType cartType, string cartId)
        {
            Utilities.SetCartIdInResponseCookie(sessionType, cartType, cartId);
        }

        /// <summary>
        /// Gets the session type.
        /// </summary>
        /// <returns>A <see cref="SessionType" /> value.</returns>
        public override SessionType GetSessionType()
        {
            return Utilities.GetSessionType();
        }

        /// <summary>
        /// Gets the identifier of the shopping cart from persistence storage.
        /// </summary>
        /// <param name="sessionType">Session type.</param>
        /// <returns>Shopping cart ID.</returns>
        public override string GetShoppingCartIdFromPersistenceStorage(SessionType sessionType)
        {
            return Utilities.GetShoppingCartIdFromCookie(sessionType);
        }

        /// <summary>
        /// Gets the identifier of the checkout cart from persistence storage.
        /// </summary>
        /// <param name="sessionType">Session type.</param>
        /// <returns>Checkout cart ID.</returns>
        public override string GetCheckoutCartIdFromPersistenceStorage(SessionType sessionType)
        {
            return Utilities.GetCheckoutCartIdFromCookie(sessionType);
        }

        /// <summary>
        /// Clears the shopping cart id in persistence storage.
        /// </summary>
        public override void ClearShoppingCartIdInPersistenceStorage()
        {
            // Only the anonymous-session cookie is cleared.
            Utilities.ClearShoppingCartIdResponseCookies(SessionType.Anonymous);
        }
        /// <summary>
        /// Gets a value indicating whether user is logged in or not.
        /// </summary>
        /// <returns>True if user is logged in; otherwise, false.</returns>
        public override bool IsAssociated()
        {
            // Signed-in users are not supported, so this and the next two members always throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the current user identifier.
        /// </summary>
        /// <returns>Current user identifier.</returns>
        public override string GetUserIdentifier()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Sets the custom claims.
        /// </summary>
        /// <param name="customerId">The customer Id.</param>
        public override void AddCustomClaims(string customerId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the user email.
        /// </summary>
        /// <returns>User email.</returns>
        public override string GetUserEmail()
        {
            // Returns an empty string, not null, when there is no customer cookie. Otherwise the
            // customer is loaded using the cookie culture.
            var customerId = Utilities.GetCustomerIdFromCookie();

            if (string.IsNullOrEmpty(customerId))
            {
                return string.Empty;
            }

            var customerController = new CustomerController();
            customerController.SetConfiguration(new ServiceConfiguration());

            return customerController.GetCustomer(customerId).Email;
        }
    }
}
