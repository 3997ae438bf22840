namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;

    /// <summary>
    /// Commerce loyalty service.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class LoyaltyService : LoyaltyServiceBase, IExtendedLoyaltyService
    {
        /// <summary>
        /// These instances are static, so every LoyaltyService instance and every request share the
        /// same validator, search engine and service utility.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();
        private static readonly ISearchEngine searchEngine = new SearchEngine();
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <summary>
        /// Gets the search engine.
        /// </summary>
        /// <value>
        /// The search engine.
        /// </value>
        protected override ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        /// <summary>
        /// Gets the product validator.
        /// </summary>
        /// <value>
        /// The product validator.
        /// </value>
        protected override IProductValidator ProductValidator
        {
            get { return productValidator; }
        }

        /// <summary>
        /// Gets the oData service proxy.
        /// </summary>
        /// <value>
        /// The service proxy.
        /// </value>
        protected override ServiceUtilityBase ServiceUtility
        {
            get { return serviceProxy; }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        protected override IConfiguration Configuration
        {
            // Unlike the other providers, this one builds a new configuration object on every
            // access, so two reads never return the same instance.
            get { return new ServiceConfiguration(); }
        }

        /// <summary>
        /// Generate loyalty card id extended method
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">Customer id.</param>
        /// <param name="dataLevel"> Data level of the shopping cart.</param>
        /// <returns>The shopping cart service response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse GenerateLoyaltyCardIdExtended(string cartId, string customerId, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();
            // Only one of the two ids is required, so the request is rejected only when both are
            // empty. The error then names cartId even though customerId was also missing.
            if (string.IsNullOrEmpty(customerId) && string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            // Validation errors are reported in the response rather than thrown, and the method
            // returns before any controller work is done.
            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    response.ShoppingCart = this.Controller.GenerateLoyaltyCardId(cartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine);
                });

            return response;
        }

        /// <summary>
        /// Gets all loyalty cards.
        /// </summary>
        /// <param name="customerId">Customer id.</param>
        /// <returns>Loyalty cards response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual LoyaltyCardsResponse GetLoyaltyCardsExtended(string customerId)
        {
            LoyaltyCardsResponse response = new LoyaltyCardsResponse();
            // An empty customer id is rejected before the controller is asked for cards.
            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    response.LoyaltyCards = this.Controller.GetLoyaltyCards(customerId);
                });

            return response;
        }

        /// <summary>
        /// Gets loyalty card status by card number.
        /// </summary>
        /// <param name="loyaltyCardNumber">Loyalty card number to be queried.</param>
        /// <returns>Loyalty card response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual LoyaltyCardsResponse GetLoyaltyCardStatusExtended(string loyaltyCardNumber)
        {
            LoyaltyCardsResponse response = new LoyaltyCardsResponse();
            // An empty card number produces an error response and no lookup is made.
            if (string.IsNullOrEmpty(loyaltyCardNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("loyaltyCardNumber")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    LoyaltyCard loyaltyCard = this.Controller.GetLoyaltyCardStatus(loyaltyCardNumber);
                    // The single card is wrapped so this method can share the list-shaped
                    // response. A null card from the controller still gives a one-element list.
                    response.LoyaltyCards = new List<LoyaltyCard> { loyaltyCard };
                });

            return response;
        }

        /// <summary>
        /// Gets all loyalty card status by customer account number.
        /// </summary>
        /// <param name="customerId">The customer id.</param>
        /// <returns>Loyalty card response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual LoyaltyCardsResponse GetAllLoyaltyCardsStatusExtended(string customerId)
        {
            LoyaltyCardsResponse response = new LoyaltyCardsResponse();
            // The same empty-id check applies here, so status lookups never run for a missing
            // customer.
            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    response.LoyaltyCards = this.Controller.GetAllLoyaltyCardsStatus(customerId);
                });

            return response;
        }

        /// <summary>
        /// Updates loyalty card.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">Customer id to update.</param>
        /// <param name="loyaltyCardId">Loyalty card id.</param>
        /// <param name="dataLevel">Data level of the shopping cart.</param>
        /// <returns>Shopping cart service response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse UpdateLoyaltyCardIdExtended(string cartId, string customerId, string loyaltyCardId, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();
            // cartId and loyaltyCardId are checked independently, so a request missing both
            // reports two errors. customerId is not validated and may reach the controller empty.
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            if (string.IsNullOrEmpty(loyaltyCardId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("loyaltyCardId")));
            }

            // Returning here keeps the controller from ever being called with an empty cart or
            // card id.
            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response,
                () =>
                {
                    // The controller takes loyaltyCardId before customerId, the reverse of this
                    // method's parameter order. Swapping them still compiles, because both are
                    // strings.
                    response.ShoppingCart = this.Controller.UpdateLoyaltyCardId(cartId, loyaltyCardId, customerId, dataLevel, this.ProductValidator, this.SearchEngine);
                });

            return response;
        }

        /// <summary>
        /// Generate loyalty card id method
        /// </summary>
        /// <param name="isCheckoutSession">Indicates whether this is a check out session or not.</param>
        /// <param name="dataLevel">Data level of the shopping cart</param>
        /// <returns>The shopping cart service response</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse GenerateLoyaltyCardId(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            return base.GenerateLoyaltyCardId(isCheckoutSession, dataLevel);
        }

        /// <summary>
        /// Gets all loyalty cards.
        /// </summary>
        /// <returns>Loyalty cards response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.LoyaltyCardsResponse GetLoyaltyCards()
        {
            return base.GetLoyaltyCards();
        }

        /// <summary>
        /// Gets loyalty card by card number.
        /// </summary>
        /// <param name="loyaltyCardNumber">Loyalty card number to be queried.</param>
        /// <returns>Loyalty card response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override LoyaltyCardResponse GetLoyaltyCardStatus(string loyaltyCardNumber)
        {
            // A fresh response is built only to carry validation errors. When the input is valid,
            // the base method creates and returns its own response.
            LoyaltyCardResponse response = new LoyaltyCardResponse();
            if (string.IsNullOrEmpty(loyaltyCardNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("loyaltyCardNumber")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.GetLoyaltyCardStatus(loyaltyCardNumber);
        }

        /// <summary>
        /// Gets all loyalty card status.
        /// </summary>
        /// <returns>Loyalty cards response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services.LoyaltyCardsResponse GetAllLoyaltyCardsStatus()
        {
            return base.GetAllLoyaltyCardsStatus();
        }

        /// <summary>
        /// Gets loyalty card transactions for a specific card number.
        /// </summary>
        /// <param name="loyaltyCardNumber">Loyalty card number to be queried.</param>
        /// <param name="rewardPointId">Reward point id to be queried.</param>
        /// <param name="topRows">Maximum number of rows to return.</param>
        /// <returns>Loyalty card transaction response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override LoyaltyCardTransactionsResponse GetLoyaltyCardTransactions(string loyaltyCardNumber, string rewardPointId, int topRows)
        {
            LoyaltyCardTransactionsResponse response = new LoyaltyCardTransactionsResponse();
            if (string.IsNullOrEmpty(loyaltyCardNumber))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("loyaltyCardNumber")));
            }

            // rewardPointId is required as well as the card number, and both errors are collected
            // before returning. topRows is passed to the base unchecked.
            if (string.IsNullOrEmpty(rewardPointId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("rewardPointId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.GetLoyaltyCardTransactions(loyaltyCardNumber, rewardPointId, topRows);
        }

        /// <summary>
        /// UpdateLoyalty card id method
        /// </summary>
        /// <param name="isCheckoutSession">Whether this is a check out session</param>
        /// <param name="loyaltyCardId">Loyalty card id</param>
        /// <param name="dataLevel">Data level of the shopping cart</param>
        /// <returns>The shopping cart service response</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse UpdateLoyaltyCardId(bool isCheckoutSession, string loyaltyCardId, ShoppingCartDataLevel dataLevel)
        {
            // Only the card id is checked here; isCheckoutSession and dataLevel go to the base
            // unchanged.
            ShoppingCartResponse response = new ShoppingCartResponse();
            if (string.IsNullOrEmpty(loyaltyCardId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("loyaltyCardId")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            return base.UpdateLoyaltyCardId(isCheckoutSession, loyaltyCardId, dataLevel);
        }

        /// <summary>
        /// Execute the given action and handle exceptions.
        /// </summary>
        /// <param name="response">The service response.</param>
        /// <param name="action">The action.</param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action is a coding error rather than bad request data, so it throws instead
            // of being added to the response errors.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Only the concrete ServiceUtility gets the SSL certificate policy. If ServiceUtility
            // is overridden to return some other ServiceUtilityBase, the cast yields null and this
            // step is skipped without any error.
            ServiceUtility serviceUtility = this.ServiceUtility as ServiceUtility;
            if (serviceUtility != null)
            {
                // The policy is set before the action runs, so any outbound calls the action makes
                // already see it.
                serviceUtility.SetSslCertPolicy();
            }

            // Exceptions thrown by the action are turned into entries in the response errors.
            // Callers therefore get a response back rather than an exception.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }
    }
}
