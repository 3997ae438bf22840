using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using Address = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// The host must run with ASP.NET compatibility enabled, or WCF refuses to activate this
    /// service. Compatibility mode is what gives requests an HTTP context, which cookie-based calls
    /// such as GetCustomerIdFromCookie depend on.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class CustomerService : CustomerServiceBase, IExtendedCustomerService
    {
        /// <summary>
        /// These three are static, so one validator, search engine and service utility are shared
        /// by every instance and every concurrent request.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();
        private static readonly ISearchEngine searchEngine = new SearchEngine();
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        protected override ISearchEngine SearchEngine => searchEngine;

        protected override IProductValidator ProductValidator => productValidator;

        protected override ServiceUtilityBase ServiceUtility => serviceProxy;

        /// <summary>
        /// Gets the Configuration.
        /// </summary>
        protected override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.IConfiguration Configuration => new ServiceConfiguration();

        /// <summary>
        /// Gets a customer.
        /// </summary>
        /// <param name="accountNumber">The customer identifier.</param>
        /// <returns>
        /// The customer <see cref="CustomerResponse" /> for the specified Id;
        /// <para>
        /// No exceptions are ever returned from this method.
        /// </para>
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual CustomerResponse GetCustomerExtended(string accountNumber) 
        {
            var response = new CustomerResponse();

            // An empty account number is reported as an ArgumentNullException as well as a null
            // one.
            if (string.IsNullOrEmpty(accountNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(accountNumber))));
            }

            // All checks run before this return, so a caller sees every missing argument at once.
            // This method only has one check, but every method below follows the same pattern.
            if (response.HasErrors)
            {
                return response;
            }

            // Failures inside the action are recorded on the response by
            // ExecuteAfterRequestValidation and are not thrown to the caller.
            ExecuteAfterRequestValidation(response, () => 
            {
                response.Customer = Controller.GetCustomer(accountNumber);
            });

            return response;
        }

        /// <summary>
        /// Creates a customer with the specified first name, last name, and email address.
        /// </summary>
        /// <param name="email">The email address.</param>
        /// <param name="givenName">The first name.</param>
        /// <param name="surname">The last name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>
        /// A <see cref="CreateUserResponse" /> that contains the created user's account number.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual CreateUserResponse CreateCustomerExtended(
            string email,
            string givenName,
            string surname,
            string userId)
        {
            var response = new CreateUserResponse();

            // givenName and surname are not checked and are passed on as given, even if null or
            // empty.
            if (string.IsNullOrEmpty(email))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(email))));
            }

            if (string.IsNullOrEmpty(userId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(userId))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            ExecuteAfterRequestValidation(response, () => 
            {
                // The authorization manager is set on the shared Controller before the call that
                // needs it. Keep it ahead of AssociateCustomer.
                Controller.SetAuthorizationManager(new AuthorizationManager());
                response.AccountNumber = Controller.AssociateCustomer(email, givenName, surname, userId);
            });

            return response;
        }

        /// <summary>
        /// The get addresses.
        /// </summary>
        /// <param name="accountNumber">
        /// The customer identifier.
        /// </param>
        /// <returns>
        /// The address collection <see cref="AddressCollectionResponse"/> for the specified Id;
        /// <para>
        /// The response will contain a customer with a populated empty address, with at least one address object within.
        /// </para>
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual AddressCollectionResponse GetAddressesExtended(string accountNumber)
        {
            AddressCollectionResponse response = new AddressCollectionResponse();

            if (string.IsNullOrEmpty(accountNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(accountNumber))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            // This stays null if the controller call fails, because the failure goes into
            // response.Errors instead of being thrown.
            System.Collections.ObjectModel.Collection<Address> addresses = null;
            this.ExecuteAfterRequestValidation(response, () => addresses = this.Controller.GetAddresses(accountNumber));

            // On failure, or when the customer has no addresses, the response still carries one
            // blank Address. Callers therefore always get a non-empty list and must check
            // response.Errors to tell the two cases apart.
            if (addresses == null || !addresses.Any())
            {
                addresses = new System.Collections.ObjectModel.Collection<Address>
                {
                    new Address()
                };
            }

            response.Addresses = addresses;
            return response;
        }

        /// <summary>
        /// The update addresses.
        /// </summary>
        /// <param name="accountNumber">
        /// The account Number.
        /// </param>
        /// <param name="addresses">
        /// The addresses.
        /// </param>
        /// <returns>
        /// The <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.NullResponse"/>.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual NullResponse UpdateAddressesExtended(
            string accountNumber,
            IEnumerable<Address> addresses)
        {
            var response = new NullResponse();

            if (string.IsNullOrEmpty(accountNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(accountNumber))));
            }

            // An array is used as is; any other sequence is copied once so the controller never
            // enumerates the caller's sequence a second time. A null input stays null.
            var updatedAddresses = addresses as Address[] ?? addresses?.ToArray();

            // The null test on addresses must come first. The || short-circuits, so ToList is
            // never called on a null updatedAddresses. An empty sequence is rejected with the same
            // error as null.
            if (addresses == null || !updatedAddresses.ToList().Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(addresses))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () => this.Controller.UpdateAddresses(accountNumber, updatedAddresses));

            return response;
        }

        /// <summary>
        /// Gets a customer.
        /// </summary>
        /// <returns>
        /// The customer <see cref="CustomerResponse" /> for the current customer.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override CustomerResponse GetCustomer()
        {
            return base.GetCustomer();
        }

        /// <summary>
        /// Creates a customer.
        /// </summary>
        /// <param name="customer">The customer entity to create.</param>
        /// <returns>A <see cref="CustomerResponse"/> that may or may not indicate success.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override CustomerResponse CreateCustomer(Customer customer)
        {
            // Only null is rejected here; the customer's own fields are left for the base
            // implementation to check.
            var response = new CustomerResponse();
            if (customer == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(customer))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.CreateCustomer(customer);
        }

        /// <summary>
        /// Creates a customer by using the email address of a NEW Anonymous customer with the activation token.
        /// </summary>
        /// <param name="emailAddress">The email address of the new Anonymous customer.</param>
        /// <param name="activationToken">The activation token to associate with this Anonymous customer.</param>
        /// <returns>A <see cref="CustomerResponse"/> that may or may not indicate success.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override CustomerResponse CreateCustomerByEmail(string emailAddress, string activationToken)
        {
            var response = new CustomerResponse();

            if (string.IsNullOrEmpty(emailAddress))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(emailAddress))));
            }

            if (string.IsNullOrEmpty(activationToken))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(activationToken))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.CreateCustomerByEmail(emailAddress, activationToken);
        }

        /// <summary>
        /// Creates a customer by using the email address of a NEW Anonymous customer with the activation token.
        /// </summary>
        /// <param name="emailAddress">The email address of the new Anonymous customer.</param>
        /// <param name="activationToken">The activation token to associate with this Anonymous customer.</param>
        /// <returns>A <see cref="CustomerResponse"/> that may or may not indicate success.</returns>
        public CustomerResponse CreateCustomerByEmailExtended(
            string emailAddress, 
            string activationToken)
        {
            var response = new CustomerResponse();

            // Empty strings count as missing, and both arguments are checked before returning so
            // both errors can be reported together.
            if (string.IsNullOrEmpty(emailAddress))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(emailAddress))));
            }

            if (string.IsNullOrEmpty(activationToken))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(activationToken))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            ExecuteAfterRequestValidation(response, () => 
            {
                // The existing customer id is looked up by email first; creation needs that id.
                string customerId = this.Controller.SearchCustomersAndReturnCustomerId(emailAddress);

                // No match is reported as a Customer_Not_Found error on the response, not as an
                // exception, and no customer is created.
                if (string.IsNullOrEmpty(customerId))
                {
                    response.AddError("Customer_Not_Found", "Customer {0} not found", emailAddress);
                    return;
                }

                // As in CreateCustomerExtended, the authorization manager must be set before the
                // create call.
                Controller.SetAuthorizationManager(new AuthorizationManager());
                response.Customer = Controller.CreateCustomerByEmail(emailAddress, activationToken, customerId);
            });

            return response;
        }

        /// <summary>
        /// Searches customers by email address.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns><c>true</c> if the specified email address exists otherwise, <c>false</c>.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override bool SearchCustomers(string emailAddress)
        {
            return base.SearchCustomers(emailAddress);
        }

        /// <summary>
        /// Updates the specified customer to the system.
        /// </summary>
        /// <param name="customer">The customer to update.</param>
        /// <returns>A <see cref="NullResponse" /> that contains the error information if anything unexpected happened.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override NullResponse UpdateCustomer(Customer customer)
        {
            // There is no null check on customer here; it goes to the controller as received, and
            // any failure lands in response.Errors.
            var response = new NullResponse();
            ExecuteAfterRequestValidation(response, () => Controller.UpdateCustomer(customer));
            return response;
        }

        /// <summary>
        /// The get addresses.
        /// </summary>
        /// <returns>
        /// The address collection <see cref="Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.AddressCollectionResponse" /> for the current customer.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.AddressCollectionResponse GetAddresses()
        {
            return base.GetAddresses();
        }

        /// <summary>
        /// The update addresses.
        /// </summary>
        /// <param name="addresses">
        /// The addresses.
        /// </param>
        /// <returns>
        /// The <see cref="NullResponse"/>.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override NullResponse UpdateAddresses(IEnumerable<Address> addresses)
        {
            NullResponse response = new NullResponse();

            // The same single-enumeration copy as in UpdateAddressesExtended; the array is what is
            // passed on to the base implementation.
            var addressesToUpdate = addresses as Address[] ?? addresses?.ToArray();
            // Safe on null because addresses is tested first; an empty list is rejected just like
            // null.
            if (addresses == null || !addressesToUpdate.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(addresses))));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.UpdateAddresses(addressesToUpdate);
        }

        /// <summary>
        /// Associate a customer with a user ID (if available).
        /// </summary>
        /// <param name="email">The email address.</param>
        /// <param name="givenName">The first name.</param>
        /// <param name="surname">The last name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>
        /// A <see cref="T:StringResponse" /> that contains the created user's account number.
        /// </returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override StringResponse AssociateCustomer(string email, string givenName, string surname, string userId)
        {
            // givenName and surname are optional here; only email and userId are required.
            var response = new StringResponse();

            if (string.IsNullOrEmpty(email))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(email))));
            }

            if (string.IsNullOrEmpty(userId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(userId))));
            }

            if (response.HasErrors)
            {
                return response;
            }

             return base.AssociateCustomer(email, givenName, surname, userId);
        }

        /// <summary>
        /// Sends an account activation email to customer.
        /// </summary>
        /// <param name="emailAddress">The email address to send the email to.</param>
        /// <param name="emailTemplateId">The template to use for sending the email.</param>
        /// <param name="customerName">The name of the customer who will be sent the email.</param>
        /// <param name="activationUrl">The activation url.</param>
        /// <param name="activationToken">The activation token.</param>
        /// <param name="storefrontName">Name of the storefront.</param>
        /// <returns>
        /// A <see cref="NullResponse" /> that contains the error information if anything unexpected happened.
        /// </returns>
        public NullResponse SendAccountActivationEmailToCustomer( 
            string emailAddress,
            string emailTemplateId,
            string customerName,
            string activationUrl,
            string activationToken,
            string storefrontName)
        {
            var response = new NullResponse();

            // customerName is the one parameter not validated, so it may reach the controller as
            // null or empty.
            if (string.IsNullOrEmpty(emailAddress))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(emailAddress))));
            }

            if (string.IsNullOrEmpty(emailTemplateId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(emailTemplateId))));
            }

            if (string.IsNullOrEmpty(activationUrl))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(activationUrl))));
            }

            if (string.IsNullOrEmpty(activationToken))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(activationToken))));
            }

            if (string.IsNullOrEmpty(storefrontName))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException(nameof(storefrontName))));
            }

            // Up to five errors can be collected before this single return. For example, a call
            // with every argument empty yields five ArgumentNullException entries.
            if (response.HasErrors)
            {
                return response;
            }

            ExecuteAfterRequestValidation(response, () => 
            {
                this.Controller.SendAccountActivationEmailToCustomer(emailAddress, emailTemplateId, customerName, activationUrl, activationToken, storefrontName);
            });

            return response;
        }

        /// <summary>
        /// The create controller.
        /// </summary>
        /// <returns>
        /// The <see cref="CustomerController"/>.
        /// </returns>
        protected override CustomerController CreateController()
        {
            // Every Controller call in this class goes to the instance built here.
            return new ExtendedCustomerController();
        }

        /// <summary>
        /// The execute after request validation.
        /// </summary>
        /// <param name="response">
        /// The response.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action is a programming error, so it throws instead of being turned into a
            // response error like the request arguments.
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // The SSL certificate policy is set only when ServiceUtility is the concrete
            // ServiceUtility type. An override returning another ServiceUtilityBase skips this
            // step silently because of the as cast and ?. call. It runs before every action, not
            // once per service.
            var proxy = this.ServiceUtility as ServiceUtility;
            proxy?.SetSslCertPolicy();
            // From here on, exceptions from the action are converted into entries on response and
            // are not rethrown.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }

        protected override void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action)
        {
            // The customer id is read from the cookie before the action is wrapped, so an
            // exception thrown while reading it is not captured into the response.
            string customerId = Utilities.GetCustomerIdFromCookie();
            // The same id value is passed to the action; it is not read again inside.
            ExecuteAfterRequestValidation(response, () => action.Invoke(customerId));
        }
    }
}
