namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Commerce.Runtime.Services.Messages;
    using Microsoft.Dynamics.Retail.Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront.Options;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using ProductOption = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.ProductOption;

    /// <summary>
    /// The transaction service class.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class ShoppingCartService : ShoppingCartServiceBase, IExtendedShoppingCartService
    {
        private static readonly IProductValidator productValidator = new ProductValidator();
        private static readonly ISearchEngine searchEngine = new SearchEngine();
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <inheritdoc />
        protected override ISearchEngine SearchEngine
        {
            get
            {
                return searchEngine;
            }
        }

        /// <inheritdoc />
        protected override IProductValidator ProductValidator
        {
            get
            {
                return productValidator;
            }
        }

        /// <inheritdoc />
        protected override ServiceUtilityBase ServiceUtility
        {
            get
            {
                return serviceProxy;
            }
        }

        /// <inheritdoc />
        protected override IConfiguration Configuration
        {
            get
            {
                return new ServiceConfiguration();
            }
        }

        #region Shopping Cart Operations: Reads

        /// <summary>
        /// Gets extended information about the current shopping cart(i.e user middle name) for a given customer.
        /// </summary>
        /// <param name="shoppingCartId">Shopping cart identifier. The ID used for an anonymous cart..</param>
        /// <param name="customerId">The customer's account number optional if anonymous cart is requested.
        /// <remarks> If customerId is passed in , the recently active cart for the logged in customer is returned. If there
        /// are no active carts for the customer, then a new cart is created.</remarks></param>
        /// <param name="dataLevel">The data level.</param>
        /// <remarks><see cref="ShoppingCartDataLevel"/> for available levels of detail.</remarks>
        /// <returns>A <see cref="ShoppingCartResponse"/> containing the requested information.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse GetShoppingCartExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            // Do not validate the customerId here since we need to support 'anonymous' browsing
            if (!response.HasErrors)
            {
                ExecuteAfterRequestValidation(response, () =>
                {
                    ShoppingCart cart = string.IsNullOrWhiteSpace(customerId) ? this.Controller.GetShoppingCart(shoppingCartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine) : this.Controller.GetActiveShoppingCart(customerId, dataLevel, this.ProductValidator, this.SearchEngine);
                    response.ShoppingCart = cart;
                });
            }

            return response;
        }

        #endregion

        #region Shopping Cart Operations: Writes

        /// <summary>
        /// Adds items to the basket.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The ID of the customer.</param>
        /// <param name="listings">The data required to create product entities: product identifier, formatted as catalogId|productId.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>Returns the service response, including the current shopping cart.</returns>
        /// <remarks>This only supports adding non-variant products.
        /// Creates the shopping cart if it doesn't exist yet.
        /// The customer ID is required if dataLevel == AllCustomerCarts.</remarks>
        /// <remarks>Maps to the REST route: ShoppingCart/AddItems/format=json
        /// methodType=post.</remarks>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse AddItemsExtended(string shoppingCartId, string customerId, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            Listing[] products = listings as Listing[] ?? (listings ?? Enumerable.Empty<Listing>()).ToArray();

            // product info is required
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            // All other validations can be done at business layer since there may be different validations required based on
            // the transactions scenario. For example, if price is null, should the price be retrieved, and if so, from where ?

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        response.ShoppingCart = this.Controller.AddItems(shoppingCartId, customerId, products, dataLevel, this.ProductValidator, this.SearchEngine);
                    });
            }

            return response;
        }

        /// <summary>
        /// Removes items from the basket.
        /// </summary>
        /// <param name="shoppingCartId">The ID of the shopping cart.</param>
        /// <param name="customerId">The ID of the customer.</param>
        /// <param name="lineIds">The lines to remove.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>Returns the service response, including the current shopping cart.</returns>
        /// <remarks>Maps to the REST route: ShoppingCart/RemoveItems/format=json methodType=post</remarks>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse RemoveItemsExtended(string shoppingCartId, string customerId, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            var ids = lineIds as string[] ?? (lineIds ?? Enumerable.Empty<string>()).ToArray();

            // line id is required
            if (lineIds == null || !ids.ToList().Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("lineIds")));
            }

            // All other validations can be done at business layer since there may be different validations required based on
            // the transactions scenario.

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        this.Controller.RemoveItems(shoppingCartId, customerId, ids, dataLevel, this.ProductValidator, this.SearchEngine);
                        response.ShoppingCart = string.IsNullOrWhiteSpace(customerId) ? this.Controller.GetShoppingCart(shoppingCartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine) : this.Controller.GetActiveShoppingCart(customerId, dataLevel, this.ProductValidator, this.SearchEngine);
                    });
            }

            return response;
        }

        /// <summary>
        /// Updates existing items in the shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="items">The items.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse UpdateItemsExtended(string shoppingCartId, string customerId, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            var transactionItems = items as TransactionItem[] ?? (items ?? Enumerable.Empty<TransactionItem>()).ToArray();
            // item info is required
            if (items == null || !transactionItems.ToList().Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("items")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        response.ShoppingCart = this.Controller.UpdateItems(shoppingCartId, customerId, transactionItems, dataLevel, this.ProductValidator, this.SearchEngine);
                    });
            }

            return response;
        }

        /// <summary>
        /// Merges two carts. This is used when a shopper logs in and has items in anonymous cart.
        /// Takes all lines in anonymousShoppingCart and copies them into the user's active cart.
        /// If the user has no exising carts, then the anonymous cart is claimed as the user's active cart.
        /// The cart IDs remain the same.
        /// </summary>
        /// <param name="anonymousShoppingCartId">The ID of the anonymous shopping cart</param>
        /// <param name="customerId">The ID of the customer</param>
        /// <param name="dataLevel">The data level</param>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse MergeCarts(string anonymousShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // cart ids are required
            if (string.IsNullOrEmpty(anonymousShoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("anonymousShoppingCartId")));
            }

            // cart ids are required
            if (string.IsNullOrEmpty(customerId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("customerId")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        // Get the anonymous cart's contents
                        var anonymousCart = this.Controller.GetShoppingCart(anonymousShoppingCartId, string.Empty, dataLevel, this.ProductValidator, this.SearchEngine);
                        if (anonymousCart != null && anonymousCart.Items.Any())
                        {
                            var customerCart = this.Controller.GetActiveShoppingCart(customerId, dataLevel, this.ProductValidator, this.SearchEngine);
                            response.ShoppingCart = customerCart == null ? this.Controller.ClaimAnonymousCart(anonymousShoppingCartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine) : this.Controller.MoveItemsBetweenCarts(anonymousShoppingCartId, customerCart.CartId, customerId, dataLevel, this.ProductValidator, this.SearchEngine);

                            if (customerCart != null)
                            {
                                try
                                {
                                    this.Controller.RemoveItems(anonymousShoppingCartId, string.Empty, anonymousCart.Items.ToList().Select(i => i.LineId), ShoppingCartDataLevel.Minimal, this.ProductValidator, this.SearchEngine);
                                }
                                catch (Exception ex)
                                {
                                    // This is business that merge still works, so swallow the error so we can log it internally..
                                    NetTracer.Error(ex, "Failed to delete shopping cart after shopping merge.");
                                }
                            }
                        }
                    });
            }

            return response;
        }
        #endregion

        #region Shopping Cart Operations : Promotion Codes

        /// <summary>
        /// Gets all promotions for shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse GetPromotionsExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        response.ShoppingCart = this.Controller.GetAllPromotionsForShoppingCart(shoppingCartId, dataLevel, this.ProductValidator, this.SearchEngine);
                    });
            }

            return response;
        }

        /// <summary>
        /// Adds or removes promotion code in shopping cart.
        /// </summary>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        /// <param name="promotionCode">The promotion code.</param>
        /// <param name="isAdd">if set to <c>true</c> [is add].</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse AddOrRemovePromotionCodeExtended(string shoppingCartId, string customerId, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // cart id is required
            if (string.IsNullOrEmpty(shoppingCartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shoppingCartId")));
            }

            if (string.IsNullOrEmpty(promotionCode))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("promotionCode")));
            }

            if (!response.HasErrors)
            {
                this.ExecuteAfterRequestValidation(
                    response,
                    () =>
                    {
                        response.ShoppingCart = this.Controller.AddOrRemovePromotionCode(shoppingCartId, customerId, promotionCode, isAdd, dataLevel, this.ProductValidator, this.SearchEngine);
                    });
            }

            return response;
        }
        #endregion

        /// <summary>
        /// Adds items to the basket.
        /// </summary>
        /// <param name="isCheckoutSession">If true it indicates that the method is being called by the Checkout service. Pass false, otherwise.</param>
        /// <param name="listings">The data required to create product entities: product identifier, formatted as catalogId|productId.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>Returns the service response, including the current shopping cart.</returns>
        /// <remarks>This only supports adding non-variant products.
        /// Creates the shopping cart if it doesn't exist yet.
        /// There is no authentication check on the id of the customer who creates or modifies a shopping cart;
        /// if the cart ID is known then the caller is allowed to view the cart and its contents.
        /// Assigning carts to users is the job of the MergeCarts method below.
        /// Using random-enough cart IDs such as GUIDs will prevent unauthorized snooping on customers' carts.
        /// This method should be called by web layer who has already enforced proper authentication,
        /// using something like services/ManagerFactory.GetManager{T}(CommerceRuntime.Current, null, this.BuildPrincipal());</remarks>
        [WebInvoke(Method = "POST", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse AddItems(bool isCheckoutSession, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // product info is required
            Listing[] products = listings as Listing[] ?? (listings ?? Enumerable.Empty<Listing>()).ToArray();
            if (listings == null || !products.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("listings")));
            }

            return response.HasErrors ? response : base.AddItems(isCheckoutSession, products, dataLevel);
        }

        /// <summary>
        /// Gets the current shopping cart for a given customer and shopping cart id.
        /// </summary>
        /// <param name="isCheckoutSession">
        /// If false
        /// i) the shopping cart id is ignored and the active cart for the customer is returned instead.
        /// ii) If user is not authenticated, then an exception is thrown to indicate that authentication is required.
        /// </param>
        /// <remarks>If "All" is applied to dataLevel, the "all customers" filter is ignored and a
        /// single customer's cart is returned.</remarks>
        /// <param name="dataLevel">The data level.</param>
        /// <remarks><see cref="ShoppingCartDataLevel"/> for available levels of detail.</remarks>
        /// <returns>A <see cref="ShoppingCartResponse" /> containing the requested information.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse GetShoppingCart(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            return base.GetShoppingCart(isCheckoutSession, dataLevel);
        }

        /// <summary>
        /// Removes items from the basket.
        /// </summary>
        /// <param name="isCheckoutSession">If true indicates that AddItems method is being called by the Checkout service. Pass false, otherwise.</param>
        /// <param name="lineIds">The line identifiers to remove.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>Returns the service response, including the current shopping cart.</returns>
        /// <remarks>Maps to the REST route: ShoppingCart/RemoveItems/format=json methodType=post</remarks>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse RemoveItems(bool isCheckoutSession, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();
            var ids = lineIds as string[] ?? (lineIds ?? Enumerable.Empty<string>()).ToArray();

            // line id is required
            if (lineIds == null || !ids.ToList().Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("lineIds")));
            }

            return response.HasErrors ? response : base.RemoveItems(isCheckoutSession, ids, dataLevel);
        }

        /// <summary>
        /// Updates existing items in the shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">If true indicates that Checkout service is calling the method. Pass false, otherwise.</param>
        /// <param name="items">The items.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse UpdateItems(bool isCheckoutSession, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // items are required
            var transactionItems = items as TransactionItem[] ?? (items ?? Enumerable.Empty<TransactionItem>()).ToArray();
            if (items == null || !transactionItems.ToList().Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("items")));
            }

            return response.HasErrors ? response : base.UpdateItems(isCheckoutSession, transactionItems, dataLevel);
        }

        /// <summary>
        /// Gets all promotions for shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">If true indicated that Checkout service is calling the method. Pass false, otherwise.</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override ShoppingCartResponse GetPromotions(bool isCheckoutSession, ShoppingCartDataLevel dataLevel)
        {
            var response = base.GetPromotions(isCheckoutSession, dataLevel);
            Utilities.LoadProductDetails(response.ShoppingCart); 
            return response;
        }

        /// <summary>
        /// Adds or removes promotion code in shopping cart.
        /// </summary>
        /// <param name="isCheckoutSession">If true indicates that that Checkout service is calling the method. Pass false, otherwise.</param>
        /// <param name="promotionCode">The promotion code.</param>
        /// <param name="isAdd">if set to <c>true</c> [is add].</param>
        /// <param name="dataLevel">The data level.</param>
        /// <returns>
        /// The operation result.
        /// </returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse AddOrRemovePromotionCode(bool isCheckoutSession, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            if (string.IsNullOrEmpty(promotionCode))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("promotionCode")));
            }

            return response.HasErrors ? response : base.AddOrRemovePromotionCode(isCheckoutSession, promotionCode, isAdd, dataLevel);
        }

        /// <inheritdoc />
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override KitConfigurationResponse GetKitConfigurationInformation(long kitProductMasterIdentifier, long catalogId, IEnumerable<KitLine> kitLines)
        {
            return base.GetKitConfigurationInformation(kitProductMasterIdentifier, catalogId, kitLines);
        }

        /// <inheritdoc />
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override KitComponentVariantResponse GetKitComponentVariants(long kitComponentProductId, long kitComponentParentId, long parentKitId, long kitComponentLineId, long catalogId)
        {
            return base.GetKitComponentVariants(kitComponentProductId, kitComponentParentId, parentKitId, kitComponentLineId, catalogId);
        }

        /// <inheritdoc />
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public override ShoppingCartResponse CommenceCheckout(ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = base.CommenceCheckout(dataLevel);
            Utilities.LoadProductDetails(response.ShoppingCart);
            return response;
        }
        #region overridden methods

        /// <summary>Instantiates a new <see cref="ShoppingCartController" /> object and returns it.</summary>
        /// <returns>The <see cref="ShoppingCartController" /> instance.</returns>
        protected override ShoppingCartController CreateController()
        {
            return new ExtendedShoppingCartController();
        }

        /// <summary>Handles request validation and exceptions, then executes a specified action.</summary>
        /// <param name="response">The response object to be decorated with potential errors.</param>
        /// <param name="action">The action to be executed.</param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var commerceServiceUtility = this.ServiceUtility as ServiceUtility;
            if (commerceServiceUtility != null)
            {
                commerceServiceUtility.SetSslCertPolicy();
            }

            Utilities.ExecuteAndHandleExceptions(response, action);
        }
        #endregion
    }
}
