/*
 * Declares the WCF customer contract, exposing each method as a service operation. Lookups and
 * address updates address the customer by account number. There are two ways to create a customer:
 * one takes name fields with a user id, and the other takes an email address with an activation
 * token.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using System.Collections.Generic;
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedCustomerService
    {
        [OperationContract]
        CustomerResponse GetCustomerExtended(string accountNumber);

        [OperationContract]
        CreateUserResponse CreateCustomerExtended(string email, string givenName, string surname, string userId);

        [OperationContract]
        AddressCollectionResponse GetAddressesExtended(string accountNumber);

        [OperationContract]
        NullResponse UpdateAddressesExtended(string accountNumber, IEnumerable<Address> addresses);

        /// <summary>
        /// Every argument is a plain string, so the caller passes the template id, activation URL
        /// and token already formed.
        /// </summary>
        [OperationContract]
        NullResponse SendAccountActivationEmailToCustomer(
            string emailAddress,
            string emailTemplateId,
            string customerName,
            string activationUrl,
            string activationToken,
            string storefrontName);

        [OperationContract]
        CustomerResponse CreateCustomerByEmailExtended(string emailAddress, string activationToken);
    }
}
