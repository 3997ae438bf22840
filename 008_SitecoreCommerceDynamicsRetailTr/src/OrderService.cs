namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Commerce.Runtime.Entities.DataEntities;
    using Microsoft.Dynamics.Commerce.Runtime.Messages;
    using Microsoft.Dynamics.Retail.Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    ///  Provides service methods to manage transactions. (Extended from standard OrderService.)
    /// </summary>
    [System.ServiceModel.Activation.AspNetCompatibilityRequirementsAttribute(RequirementsMode = System.ServiceModel.Activation.AspNetCompatibilityRequirementsMode.Required)]
    public class OrderService : OrderServiceBase, IExtendedOrderService
    {
        /// <summary>
        /// These instances are static, so every service instance and every concurrent request
        /// shares the same validator, search engine and service utility, along with any state they
        /// hold.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();
        private static readonly ISearchEngine searchEngine = new SearchEngine();
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <summary>
        /// Gets the search engine to be used.
        /// </summary>
        protected override ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        /// <summary>
        /// Gets the product validator to be used.
        /// </summary>
        protected override IProductValidator ProductValidator
        {
            get { return productValidator; }
        }

        /// <summary>
        /// This returns the concrete ServiceUtility, which is what lets
        /// ExecuteAfterRequestValidation apply the certificate policy; a subclass returning another
        /// ServiceUtilityBase skips that step without any error.
        /// </summary>
        protected override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.ServiceUtilityBase ServiceUtility
        {
            get { return serviceProxy; }
        }

        protected override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.IConfiguration Configuration
        {
            // A new ServiceConfiguration is built on every read, so nothing taken from it is
            // cached between calls or between requests.
            get { return new ServiceConfiguration(); }
        }

        /// <summary>
        /// Gets the customer sales orders.
        /// </summary>
        /// <param name="accountNumber">The accountNumber.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order collection.</param>
        /// <returns>
        /// Collection of sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        public virtual SalesOrderCollectionResponse GetSalesOrdersByCustomerExtended(string accountNumber, bool includeSalesLines)
        {
            // With a wrapped JSON request the arguments arrive as named members of one object,
            // e.g. {"accountNumber":"C1","includeSalesLines":true}, so renaming a parameter
            // changes the wire contract.
            SalesOrderCollectionResponse response = new SalesOrderCollectionResponse();
            // Null and empty strings are both rejected; the error goes into the response instead
            // of being thrown, so the caller always receives a response object.
            if (string.IsNullOrEmpty(accountNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("accountNumber")));
            }

            // On a validation error the controller is never called, so SalesOrders keeps whatever
            // value the response constructor gave it.
            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(response, () => 
                {
                    // The Extended methods pass the account number explicitly and call the
                    // controller directly, not through the base class's customer lookup.
                    response.SalesOrders = this.Controller.GetSalesOrdersByCustomer(accountNumber, includeSalesLines, this.SearchEngine);
                });
            }

            return response;
        }

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="salesId">The sales header identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        public virtual SalesOrderResponse GetCommittedSalesOrderExtended(string salesId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(salesId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("salesId")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(response, () => 
                {
                    // This calls the controller inside ExecuteAfterRequestValidation, whereas
                    // GetCommittedSalesOrder delegates to the base class method after the same
                    // argument check.
                    response.SalesOrder = this.Controller.GetCommittedSalesOrder(salesId, includeSalesLines, this.SearchEngine);
                });
            }

            return response;
        }

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="confirmationId">The confirmation identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        public virtual SalesOrderResponse GetCommittedSalesOrderByConfirmationIdExtended(string confirmationId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(confirmationId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("confirmationId")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(response, () => 
                {
                    response.SalesOrder = this.Controller.GetCommittedSalesOrderByConfirmationId(confirmationId, includeSalesLines, this.SearchEngine);
                });
            }

            return response;
        }

        /// <summary>
        /// Gets a pending sales order.
        /// </summary>
        /// <param name="transactionId">The transactionId.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        public virtual SalesOrderResponse GetPendingSalesOrderExtended(string transactionId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(transactionId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("transactionId")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(response, () => 
                {
                    response.SalesOrder = this.Controller.GetPendingSalesOrder(transactionId, includeSalesLines, this.SearchEngine);
                });
            }

            return response;
        }

        /// <summary>
        /// Gets a customer sales order sorted by CreatedDateTime in descending order.
        /// </summary>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA5405:System.Web.DisablingCrossSiteRequestForgeryProtection", Justification = "CSRF is only disabled forval requests.")]
        public override SalesOrderCollectionResponse GetSalesOrdersByCustomer(bool includeSalesLines)
        {
            // Behaviour is the base method's; the override only attaches the JSON, wrapped-request
            // WebInvoke settings to this operation.
            return base.GetSalesOrdersByCustomer(includeSalesLines);
        }

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="salesId">The sales header identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA5405:System.Web.DisablingCrossSiteRequestForgeryProtection", Justification = "CSRF is only disabled for val requests.")]
        public override SalesOrderResponse GetCommittedSalesOrder(string salesId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(salesId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("salesId")));
            }

            // On an empty id the error-only response is returned and the base method is never
            // reached, so it never sees a null or empty salesId.
            return response.HasErrors ? response : base.GetCommittedSalesOrder(salesId, includeSalesLines);
        }

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="confirmationId">The confirmation identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA5405:System.Web.DisablingCrossSiteRequestForgeryProtection", Justification = "CSRF is only disabled for val requests.")]
        public override SalesOrderResponse GetCommittedSalesOrderByConfirmationId(string confirmationId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(confirmationId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("confirmationId")));
            }

            // This uses the same short-circuit as GetCommittedSalesOrder: an empty confirmationId
            // never reaches the base method.
            return response.HasErrors ? response : base.GetCommittedSalesOrderByConfirmationId(confirmationId, includeSalesLines);
        }

        /// <summary>
        /// Gets a pending sales order.
        /// </summary>
        /// <param name="transactionId">The transactionId.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [System.ServiceModel.Web.WebInvoke(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA5405:System.Web.DisablingCrossSiteRequestForgeryProtection", Justification = "CSRF is only disabled for val requests.")]
        public override SalesOrderResponse GetPendingSalesOrder(string transactionId, bool includeSalesLines)
        {
            SalesOrderResponse response = new SalesOrderResponse();
            if (string.IsNullOrEmpty(transactionId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("transactionId")));
            }

            // This uses the same short-circuit: an empty transactionId is answered with the
            // recorded error and no base call.
            return response.HasErrors ? response : base.GetPendingSalesOrder(transactionId, includeSalesLines);
        }

        /// <summary>
        /// Executes an action after validating whether the request is not null.
        /// </summary>
        /// <param name="response">The service response.</param>
        /// <param name="action">The action to be invoked.</param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action is thrown, not recorded, unlike bad request arguments, which the
            // public methods add to response.Errors.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The cast yields null for any ServiceUtilityBase other than ServiceUtility, and then
            // no SSL certificate policy is set for the request.
            var serviceProxyInstance = this.ServiceUtility as ServiceUtility;

            if (serviceProxyInstance != null)
            {
                // The policy is set before the action is handed to ExecuteAndHandleExceptions, so
                // it is already in place for any calls the action makes.
                serviceProxyInstance.SetSslCertPolicy();
            }

            Utilities.ExecuteAndHandleExceptions(response, action);
        }

        /// <summary>
        /// Executes an action for the customer whose id is read from the cookie.
        /// </summary>
        /// <param name="response">The service response.</param>
        /// <param name="action">The action to be invoked.</param>
        protected override void ExecuteForAuthorizedUser(ServiceResponse response, Action<string> action)
        {
            // The cookie is read before ExecuteAfterRequestValidation is entered, so this call
            // runs outside the wrapped action and before the certificate policy is set; the id
            // reaches the action exactly as returned, with no check here.
            string customerId = Utilities.GetCustomerIdFromCookie();
            this.ExecuteAfterRequestValidation(response, () =>
            {
                action(customerId);
            });
        }
    }
}
