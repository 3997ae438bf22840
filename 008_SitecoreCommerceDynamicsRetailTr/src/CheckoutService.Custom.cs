/*
 * Exposes storefront checkout operations (delivery options, shipping address and method, order
 * creation, gift cards, payment card types, session queries) as WCF JSON POST operations over a
 * checkout controller. Each operation with arguments builds its response object first, records one
 * ArgumentNullException-based error for each bad argument and returns early if any were recorded.
 * Otherwise the controller work runs through ExecuteAfterRequestValidation, which calls
 * SetSslCertPolicy when the service utility is a ServiceUtility and then hands the action and
 * response to Utilities.ExecuteAndHandleExceptions. The cart-scoped "Extended" operations cast
 * Controller to ExtendedCheckoutController, which works because CreateController returns that
 * type. The search engine, product validator and service utility are static and shared by every
 * service instance, while a new configuration object is made on each read.
 */
namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Dynamics.Retail.Diagnostics;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Storefront;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;

    /// <summary>
    /// The class requires ASP.NET compatibility mode, so WCF will not activate it unless the host
    /// enables that mode.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class CheckoutService : CheckoutServiceBase, IExtendedCheckoutService
    {
        /// <summary>
        /// The serach engine.
        /// In the product version this field is used for search.
        /// </summary>
        private static readonly ISearchEngine searchEngine = new SearchEngine();

        /// <summary>
        /// The product validator.
        /// In the product version this field is used for validation of the products.
        /// </summary>
        private static readonly IProductValidator productValidator = new ProductValidator();

        /// <summary>
        /// The serice proxy.
        /// </summary>
        private static readonly ServiceUtilityBase serviceProxy = new ServiceUtility();

        /// <summary>
        /// Gets the serach.
        /// </summary>
        protected override ISearchEngine SearchEngine
        {
            // Returns the single static instance, so every service instance and every concurrent
            // request uses the same search engine object.
            get { return searchEngine; }
        }

        /// <summary>
        /// Gets the product validator.
        /// </summary>
        protected override IProductValidator ProductValidator
        {
            // Returns the shared static validator, which is passed into each cart-returning
            // controller call in this class.
            get { return productValidator; }
        }

        /// <summary>
        /// Gets the ServiceUtility.
        /// </summary>
        protected override ServiceUtilityBase ServiceUtility
        {
            // Returns the shared static ServiceUtility. ExecuteAfterRequestValidation checks for
            // this concrete type before it sets the certificate policy.
            get { return serviceProxy; }
        }

        /// <summary>
        /// Gets the Configuration.
        /// </summary>
        protected override IConfiguration Configuration
        {
            // A new ServiceConfiguration is created on every read, so no instance is cached or
            // shared. CreateOrderExtended reads it once to configure its OrderController.
            get { return new ServiceConfiguration(); }
        }

        /// <summary>
        /// UpdateOrderShippingAddress as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="shippingAddress">The shipping address.</param>
        /// <param name="dataLevel">The data level to be used to get the Bag.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse UpdateOrderShippingAddress(
            string cartId,
            string customerId,
            Address shippingAddress,
            ShoppingCartDataLevel dataLevel)
        {
            // The same response object collects validation errors and the controller result, and
            // the caller gets back whichever of these was filled.
            var response = new ShoppingCartResponse();

            // Both argument checks run before any return, so errors accumulate. For example, an
            // empty cartId with a null shippingAddress gives two errors, one naming "cartId" and
            // one naming "shippingAddress". customerId is not checked and is passed through as
            // given, null included.
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            if (shippingAddress == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shippingAddress")));
            }

            // If any argument error was recorded, the method returns before the controller is
            // touched, and ShoppingCart stays unset.
            if (response.HasErrors)
            {
                return response;
            }

            // The controller call runs inside the lambda, so it only happens after the
            // certificate-policy step and under Utilities.ExecuteAndHandleExceptions, which
            // receives this response.
            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The cast works only because CreateController returns an
                // ExtendedCheckoutController. The shared validator and search engine are passed so
                // the controller can build the returned cart at the requested dataLevel.
                response.ShoppingCart = ((ExtendedCheckoutController) this.Controller).UpdateOrderShippingAddress(
                    cartId, 
                    customerId,
                    shippingAddress, dataLevel, 
                    this.ProductValidator, 
                    this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// UpdateOrderShippingMethod as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="selectedDeliveryOption">The selectedDeliveryOption.</param>
        /// <param name="dataLevel">The dataLevel to be used to get the cart.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse UpdateOrderShippingMethod(
            string cartId,
            string customerId,
            SelectedDeliveryOption selectedDeliveryOption,
            ShoppingCartDataLevel dataLevel)
        {
            // Validation follows the same accumulate-then-return pattern as
            // UpdateOrderShippingAddress, here for cartId and selectedDeliveryOption.
            var response = new ShoppingCartResponse();

            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            if (selectedDeliveryOption == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedDeliveryOption")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // This uses the extended controller's UpdateOrderShippingMethod, which takes
                // dataLevel before the validator and search engine, the same order as the address
                // update.
                response.ShoppingCart = ((ExtendedCheckoutController) this.Controller).UpdateOrderShippingMethod(
                    cartId, 
                    customerId,
                    selectedDeliveryOption, 
                    dataLevel, 
                    this.ProductValidator, 
                    this.SearchEngine);
            });

            return response;
        }

        /// <summary>
        /// GetDeliveryOptionsInfoExtended as a JSON POST
        /// </summary>
        /// <returns>The response.</returns>
        /// <remarks>This method was renamed so that it won't conflict with the base method.</remarks>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ExtendedDeliveryOptionsResponse GetDeliveryOptionsInfoExtended()
        {
            // This operation takes no arguments, so there is nothing to validate and it goes
            // straight to the guarded controller calls.
            var response = new ExtendedDeliveryOptionsResponse();

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The delivery options are set first. The email and pickup delivery mode codes
                // from the channel configuration are then copied onto the same response, so one
                // reply carries both.
                response.SetDeliveryOptions(this.Controller.GetDeliveryOptionsInfo());
                ChannelConfiguration channelConfiguration = ((ExtendedCheckoutController) this.Controller).GetChannelConfiguration();
                response.EmailDeliveryModeCode = channelConfiguration.EmailDeliveryModeCode;
                response.PickupDeliveryModeCode = channelConfiguration.PickupDeliveryModeCode;
            });

            return response;
        }

        /// <summary>
        /// GetDeliveryPreferences as a JSON POST
        /// </summary>
        /// <param name="cartId">Identifier of the cart.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual DeliveryPreferenceResponse GetDeliveryPreferencesExtended(string cartId)
        {
            var response = new DeliveryPreferenceResponse();
            // With only one argument to check, this method returns at once on an empty cartId
            // instead of collecting errors.
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // This calls the base controller's cart-specific GetDeliveryPreferences, so no
                // cast to the extended controller is needed here.
                response.CartDeliveryPreferences = this.Controller.GetDeliveryPreferences(cartId);
            });

            return response;
        }

        /// <summary>
        /// GetOrderDeliveryOptionsForShippingExtended as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="shipToAddress">The shipping address.</param>
        /// <returns>The response.</returns>
        /// <remarks>This method was renamed so that it won't conflict with the base method.</remarks>
        [WebInvoke(
           ResponseFormat = WebMessageFormat.Json,
           RequestFormat = WebMessageFormat.Json,
           BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ExtendedDeliveryOptionsResponse GetOrderDeliveryOptionsForShippingExtended(string cartId, string customerId, Address shipToAddress)
        {
            var response = new ExtendedDeliveryOptionsResponse();

            // cartId and shipToAddress are checked independently, so a request missing both gets
            // two errors.
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            if (shipToAddress == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shipToAddress")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(
                response, 
                () =>
                    {
                        // The options are computed for the whole order from the given address. The
                        // mode codes are then added from the channel configuration, as in
                        // GetDeliveryOptionsInfoExtended.
                        response.SetDeliveryOptions(this.Controller.GetOrderDeliveryOptionsForShipping(cartId, customerId, shipToAddress));
                        ChannelConfiguration channelConfiguration = ((ExtendedCheckoutController)this.Controller).GetChannelConfiguration();
                        response.EmailDeliveryModeCode = channelConfiguration.EmailDeliveryModeCode;
                        response.PickupDeliveryModeCode = channelConfiguration.PickupDeliveryModeCode;
                    });

            return response;
        }

        /// <summary>
        /// GetLineDeliveryOptionsForShippingExtended as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="selectedLineShippingInfo">The selectedLineShippingInfo.</param>
        /// <returns>The response.</returns>
        /// <remarks>This method was renamed so that it won't conflict with the base method.</remarks>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ExtendedDeliveryOptionsResponse GetLineDeliveryOptionsForShippingExtended(string cartId, string customerId, IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            var response = new ExtendedDeliveryOptionsResponse();

            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            // The sequence is used as is if it is already an array. Otherwise it is copied to an
            // array once, so the emptiness test and the controller call read one array rather than
            // enumerating the source twice. A null input stays null.
            SelectedLineShippingInfo[] selectedLineShippingInfos = selectedLineShippingInfo as SelectedLineShippingInfo[] ?? (selectedLineShippingInfo != null ? selectedLineShippingInfo.ToArray() : null);
            // The null test on the original parameter comes first. When it is non-null the array
            // is non-null too, so Any is only reached on a real array. An empty list such as []
            // records an error for "selectedLineShippingInfo".
            if (selectedLineShippingInfo == null || !selectedLineShippingInfos.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedLineShippingInfo")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The materialized array is passed on, not the original enumerable, and line-level
                // options are stored through SetLineDeliveryOptions.
                response.SetLineDeliveryOptions(this.Controller.GetLineDeliveryOptionsForShipping(cartId, customerId, selectedLineShippingInfos));
                ChannelConfiguration channelConfiguration = ((ExtendedCheckoutController)this.Controller).GetChannelConfiguration();
                response.EmailDeliveryModeCode = channelConfiguration.EmailDeliveryModeCode;
                response.PickupDeliveryModeCode = channelConfiguration.PickupDeliveryModeCode;
            });

            return response;
        }

        /// <summary>
        /// SetOrderDeliveryOption as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="selectedDeliveryOption">The shippingOption.</param>
        /// <param name="dataLevel">The dataLevel to be used to get the cart.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse SetOrderDeliveryOptionExtended(
            string cartId,
            string customerId,
            SelectedDeliveryOption selectedDeliveryOption,
            ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();

            // cartId and selectedDeliveryOption are validated together before the controller is
            // called.
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            if (selectedDeliveryOption == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedDeliveryOption")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The base controller's SetOrderDeliveryOption takes the validator and search
                // engine before dataLevel, unlike the extended update methods above.
                response.ShoppingCart = this.Controller.SetOrderDeliveryOption(cartId, customerId, selectedDeliveryOption, this.ProductValidator, this.SearchEngine, dataLevel);    
            });

            return response;
        }

        /// <summary>
        /// SetLineDeliveryOptionsExtended as a JSON POST
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="selectedLineDeliveryOptions">The lineShippingOptions.</param>
        /// <param name="dataLevel">The dataLevel to be used to get the Bag.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ShoppingCartResponse SetLineDeliveryOptionsExtended(string cartId, string customerId, IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel)
        {
            var response = new ShoppingCartResponse();
            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            // The same array materialization as in GetLineDeliveryOptionsForShippingExtended:
            // arrays are reused, other sequences are copied once, and null stays null.
            SelectedLineDeliveryOption[] lineDeliveryOptions = selectedLineDeliveryOptions as SelectedLineDeliveryOption[] ?? (selectedLineDeliveryOptions != null ? selectedLineDeliveryOptions.ToArray() : null);
            // A null or empty list of line delivery options is rejected with an error naming
            // "selectedLineDeliveryOptions".
            if (selectedLineDeliveryOptions == null || !lineDeliveryOptions.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedLineDeliveryOptions")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The controller applies per-line delivery options and returns the updated cart at
                // the requested data level.
                ShoppingCart shoppingCart = this.Controller.SetLineDeliveryOptions(cartId, customerId, lineDeliveryOptions, this.ProductValidator, this.SearchEngine, dataLevel);
                // The order-level shipping address, delivery mode id and description are cleared
                // on the returned cart, so after line-level delivery the reply carries only the
                // per-line settings.
                shoppingCart.ShippingAddress = null;
                shoppingCart.DeliveryModeId = null;
                shoppingCart.DeliveryModeDescription = null;
                response.ShoppingCart = shoppingCart;
            });

            return response;
        }

        /// <summary>
        /// Customized method for sales order creation as a JSON POST which will return the sales order.
        /// </summary>
        /// <param name="cartId">The cart identifier.</param>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="tenderDataLine">The tender information.</param>
        /// <param name="emailAddress">The user email address.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public virtual ExtendedCreateSalesOrderResponse CreateOrderExtended(string cartId, string customerId, IEnumerable<TenderDataLine> tenderDataLine, string emailAddress)
        {
            // The order is created only after cartId, emailAddress and the tender lines all pass
            // their checks, and every failing argument is reported together.
            var response = new ExtendedCreateSalesOrderResponse();

            if (string.IsNullOrEmpty(cartId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("cartId")));
            }

            // An email address is required here. It is later passed for both email arguments of
            // CreateOrder.
            if (string.IsNullOrEmpty(emailAddress))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("emailAddress")));
            }

            TenderDataLine[] tenderDataLines = tenderDataLine as TenderDataLine[] ?? (tenderDataLine != null ? tenderDataLine.ToArray() : null);
            // Unlike the base CreateOrder override, this check rejects an empty tender list as
            // well as null. For example, an empty array records an error for "tenderDataLine".
            if (tenderDataLine == null || !tenderDataLines.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("tenderDataLine")));
            }

            if (response.HasErrors)
            {
                return response;
            }

            this.ExecuteAfterRequestValidation(response, () =>
            {
                // The cart's line ids are read at minimal data level before the order is created.
                // Select is deferred, but it projects the Items of the cart object already
                // fetched, so the ids reflect the cart as it was before ordering.
                IEnumerable<string> cartItemLineIds = this.Controller.GetShoppingCart(cartId, customerId, ShoppingCartDataLevel.Minimal, this.ProductValidator, this.SearchEngine).Items.Select(i => i.LineId);
                // The same emailAddress value goes into both email parameters of the controller's
                // CreateOrder.
                string orderConfirmationId = this.Controller.CreateOrder(cartId, customerId, tenderDataLines, emailAddress, emailAddress);

                // A null or empty confirmation id leaves SalesOrder and OrderNumber unset on the
                // response, but the cart item removal below still runs.
                if (!string.IsNullOrEmpty(orderConfirmationId))
                {
                    // A new OrderController is created for each call and given a fresh
                    // configuration before the committed order is looked up by its confirmation
                    // id.
                    OrderController controller = new OrderController();
                    controller.SetConfiguration(this.Configuration);
                    response.SalesOrder = controller.GetCommittedSalesOrderByConfirmationId(orderConfirmationId, true, this.SearchEngine);
                    // The confirmation id is returned as the order number next to the full sales
                    // order.
                    response.OrderNumber = orderConfirmationId;
                }

                // The removal is wrapped in its own try so that a failure to empty the cart is
                // only traced, and the response still reports the created order.
                try
                {
                    // The removal uses the ids captured before order creation, at minimal data
                    // level.
                    this.Controller.RemoveItems(cartId, customerId, cartItemLineIds, ShoppingCartDataLevel.Minimal, this.ProductValidator, this.SearchEngine);
                }
                catch (Exception ex)
                {
                    NetTracer.Error(ex, "Failed to delete shopping cart after order creation.");
                }
            });
            
            return response;
        }

        /// <summary>
        /// GetDeliveryOptionsInfo as a JSON POST
        /// </summary>
        /// <returns>The response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override DeliveryOptionsResponse GetDeliveryOptionsInfo()
        {
            // This passes straight through to the base implementation. The override only adds the
            // WebInvoke JSON settings and the coverage exclusion.
            return base.GetDeliveryOptionsInfo();
        }

        /// <summary>
        /// GetDeliveryPreferences as a JSON POST
        /// </summary>
        /// <returns>The response.</returns>
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override DeliveryPreferenceResponse GetDeliveryPreferences()
        {
            // This passes straight through to the base GetDeliveryPreferences, which takes no cart
            // id, unlike GetDeliveryPreferencesExtended.
            return base.GetDeliveryPreferences();
        }

        /// <summary>
        /// GetOrderDeliveryOptionsForShipping as a JSON POST
        /// </summary>
        /// <param name="shipToAddress">The shipping address.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
           ResponseFormat = WebMessageFormat.Json,
           RequestFormat = WebMessageFormat.Json,
           BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override DeliveryOptionsResponse GetOrderDeliveryOptionsForShipping(Address shipToAddress)
        {
            // The base-signature overrides below add an argument check and call the base only when
            // it passes.
            DeliveryOptionsResponse response = new DeliveryOptionsResponse();

            if (shipToAddress == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("shipToAddress")));
            }

            // On a null address the error response is returned and the base is never called.
            return response.HasErrors ? response : base.GetOrderDeliveryOptionsForShipping(shipToAddress);
        }

        /// <summary>
        /// GetLineDeliveryOptionsForShipping as a JSON POST
        /// </summary>
        /// <param name="selectedLineShippingInfo">The selectedLineShippingInfo.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override DeliveryOptionsResponse GetLineDeliveryOptionsForShipping(IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo)
        {
            DeliveryOptionsResponse response = new DeliveryOptionsResponse();

            // Reuses an existing array or copies the sequence once, so the base receives the same
            // array that was checked.
            SelectedLineShippingInfo[] selectedLineShippingInfos = selectedLineShippingInfo as SelectedLineShippingInfo[] ?? (selectedLineShippingInfo != null ? selectedLineShippingInfo.ToArray() : null);
            if (selectedLineShippingInfo == null || !selectedLineShippingInfos.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedLineShippingInfo")));
            }

            // The base receives the materialized array only when the input was non-null and
            // non-empty.
            return response.HasErrors ? response : base.GetLineDeliveryOptionsForShipping(selectedLineShippingInfos);
        }

        /// <summary>
        /// SetOrderDeliveryOption as a JSON POST
        /// </summary>
        /// <param name="selectedDeliveryOption">The shippingOption.</param>
        /// <param name="dataLevel">The dataLevel to be used to get the cart.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override ShoppingCartResponse SetOrderDeliveryOption(SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();

            // A null selectedDeliveryOption is the only case rejected. dataLevel is passed to the
            // base unchecked.
            if (selectedDeliveryOption == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedDeliveryOption")));
            }

            return response.HasErrors ? response : base.SetOrderDeliveryOption(selectedDeliveryOption, dataLevel);
        }

        /// <summary>
        /// SetLineDeliveryOptions as a JSON POST
        /// </summary>
        /// <param name="selectedLineDeliveryOptions">The lineShippingOptions.</param>
        /// <param name="dataLevel">The dataLevel to be used to get the Bag.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override ShoppingCartResponse SetLineDeliveryOptions(IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel)
        {
            ShoppingCartResponse response = new ShoppingCartResponse();

            SelectedLineDeliveryOption[] lineDeliveryOptions = selectedLineDeliveryOptions as SelectedLineDeliveryOption[] ?? (selectedLineDeliveryOptions != null ? selectedLineDeliveryOptions.ToArray() : null);
            // A null or empty list is rejected. For example, an empty array returns an error
            // response without calling the base.
            if (selectedLineDeliveryOptions == null || !lineDeliveryOptions.Any())
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("selectedLineDeliveryOptions")));
            }

            return response.HasErrors ? response : base.SetLineDeliveryOptions(lineDeliveryOptions, dataLevel);
        }

        /// <summary>
        /// Exection method for sales order creation as a JSON POST which will return only success/fail.
        /// </summary>
        /// <param name="tenderDataLine">The tender information.</param>
        /// <param name="emailAddress">The user email address.</param>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override CreateSalesOrderResponse CreateOrder(IEnumerable<TenderDataLine> tenderDataLine, string emailAddress)
        {
            CreateSalesOrderResponse response = new CreateSalesOrderResponse();

            // Only null is rejected for the tender lines here, so an empty sequence passes this
            // check and goes to the base. Both checks run, so two errors are possible.
            if (tenderDataLine == null)
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("tenderDataLine")));
            }

            if (string.IsNullOrEmpty(emailAddress))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("emailAddress")));
            }

            // The base receives the original tender enumerable, not a materialized array.
            return response.HasErrors ? response : base.CreateOrder(tenderDataLine, emailAddress);
        }

        /// <summary>
        /// GetPaymentCardTypes as a JSON POST.
        /// </summary>
        /// <returns>The response.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override PaymentCardTypesResponse GetPaymentCardTypes()
        {
            // This passes straight through to the base with the JSON WebInvoke settings.
            return base.GetPaymentCardTypes();
        }

        /// <summary>
        /// GetGiftCardInformation as a JSON POST
        /// </summary>
        /// <param name="giftCardId">The giftCardId.</param>
        /// <returns>The operation information.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public override GiftCardResponse GetGiftCardInformation(string giftCardId)
        {
            GiftCardResponse response = new GiftCardResponse();

            // An empty or null gift card id records an error and skips the base lookup.
            if (string.IsNullOrEmpty(giftCardId))
            {
                response.Errors.AddRange(Utilities.HandleException(new ArgumentNullException("giftCardId")));
            }
            
            return response.HasErrors ? response : base.GetGiftCardInformation(giftCardId);
        }

        /// <summary>
        /// Method to determine if the session is authenticated.
        /// </summary>
        /// <returns>The operation information.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override BooleanResponse IsAuthenticatedSession()
        {
            // This passes straight through to the base session check.
            return base.IsAuthenticatedSession();
        }

        /// <summary>
        /// Gets the user's email from the user's session
        /// </summary>
        /// <returns>The user's email.</returns>
        [WebInvoke(
            ResponseFormat = WebMessageFormat.Json,
            RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        [ExcludeFromCodeCoverage]
        public override StringResponse GetUserEmail()
        {
            // This passes straight through to the base, which reads the email from the session.
            return base.GetUserEmail();
        }

        /// <summary>
        /// Creates Extended controller.
        /// </summary>
        /// <returns>an instance of extended controller.</returns>
        protected override CheckoutController CreateController()
        {
            // Because this factory returns an ExtendedCheckoutController, the casts to
            // ExtendedCheckoutController in the Extended operations succeed.
            return new ExtendedCheckoutController();
        }

        /// <summary>
        /// Execute method that will execute the after request validation method.
        /// </summary>
        /// <param name="response">Service response object.</param>
        /// <param name="action">Controller action to be invoked.</param>
        protected override void ExecuteAfterRequestValidation(ServiceResponse response, Action action)
        {
            // A null action throws directly instead of being recorded on the response.
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The as-cast yields null if ServiceUtility is some other ServiceUtilityBase type, and
            // then the certificate-policy step is skipped.
            ServiceUtility serviceUtility = this.ServiceUtility as ServiceUtility;

            if (serviceUtility != null)
            {
                serviceUtility.SetSslCertPolicy();
            }

            // The action runs only after the optional SetSslCertPolicy call, through
            // Utilities.ExecuteAndHandleExceptions with the same response object.
            Utilities.ExecuteAndHandleExceptions(response, action);
        }
    }
}
