namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using Microsoft.Dynamics.Commerce.Runtime;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
    using Newtonsoft.Json;

    /// <summary>
    /// Utilities class of transaction service.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class Utilities
    {
        /// <summary>
        /// The inactive link URL.
        /// </summary>
        public static readonly string InactiveLinkUrl = "#";

        /// <summary>
        /// Gets the session token cookie minutes until expiration.
        /// </summary>
        private static readonly double SessionTokenCookieMinutesUntilExpiration = TimeSpan.FromDays(30).TotalMinutes;

        /// <summary>
        /// Gets the cart ID from the request cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="cartType">The cart type.</param>
        /// <returns>The ID of a cart.</returns>
        public static string GetCartIdFromRequestCookie(SessionType sessionType, CartType cartType)
        {
            string result;

            if (cartType == CartType.CheckoutCart)
            {
                result = GetCheckoutCartIdFromCookie(sessionType);
            }
            else if (cartType == CartType.Shopping)
            {
                result = GetShoppingCartIdFromCookie(sessionType);
            }
            else
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "CartType '{0}' not recognized.", cartType));
            }

            return result;
        }

        /// <summary>
        /// Gets the cart token cookie name.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="cartType">The cart type.</param>
        /// <returns>the cart token cookie name.</returns>
        public static string GetCartTokenCookieName(SessionType sessionType, CartType cartType)
        {
            string result;
            switch (sessionType)
            {
                case SessionType.Anonymous:
                    switch (cartType)
                    {
                        case CartType.Shopping:
                            result = CookieConstants.AnonymousShoppingCartToken;
                            break;
                        case CartType.CheckoutCart:
                            result = CookieConstants.AnonymousCheckoutCartToken;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "CartType '{0}' is invalid.", cartType));
                    }

                    break;
                case SessionType.Authenticated:
                    switch (cartType)
                    {
                        case CartType.Shopping:
                            result = CookieConstants.SignedInShoppingCartToken;
                            break;
                        case CartType.CheckoutCart:
                            result = CookieConstants.SignedInCheckoutCartToken;
                            break;
                        default:
                            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "CartType '{0}' is invalid.", cartType));
                    }

                    break;
                default: throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "SessionType '{0}' not recognized.", sessionType));
            }

            return result;
        }

        /// <summary>
        /// Gets the shopping cart id.
        /// </summary>
        /// <returns>The shopping cart id.</returns>
        public static string GetShoppingCartId()
        {
            return GetShoppingCartIdFromCookie(GetSessionType());
        }

        /// <summary>
        /// Sets the cart ID in the request cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="cartType">The cart type.</param>
        /// <param name="cartId">The ID of the cart to save in the cookie.</param>
        public static void SetCartIdInResponseCookie(SessionType sessionType, CartType cartType, string cartId)
        {
            if (cartType == CartType.CheckoutCart)
            {
                SetCheckoutCartIdInCookie(sessionType, cartId);
            }
            else if (cartType == CartType.Shopping)
            {
                SetShoppingCartIdInCookie(sessionType, cartId);
            }
            else
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "CartType '{0}' not recognized.", cartType));
            }
        }

        /// <summary>
        /// Gets the checkout cart id.
        /// </summary>
        /// <returns>The checkout cart id.</returns>
        public static string GetCheckoutCartId()
        {
            return GetCheckoutCartIdFromCookie(GetSessionType());
        }

        /// <summary>
        /// Clears the cart id response cookies.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        public static void ClearCartIdResponseCookies(SessionType sessionType)
        {
            ClearCheckoutCartIdResponseCookies(sessionType);
            ClearShoppingCartIdResponseCookies(sessionType);
        }

        /// <summary>
        /// Clears the checkout cart id response cookies.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        public static void ClearCheckoutCartIdResponseCookies(SessionType sessionType)
        {
            switch (sessionType)
            {
                case SessionType.Anonymous:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.AnonymousCheckoutCartToken);
                    break;
                case SessionType.Authenticated:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.SignedInCheckoutCartToken);
                    break;
                default:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.AnonymousCheckoutCartToken);
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.SignedInCheckoutCartToken);
                    break;
            }
        }

        /// <summary>
        /// Clears the shopping cart id response cookies.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        public static void ClearShoppingCartIdResponseCookies(SessionType sessionType)
        {
            switch (sessionType)
            {
                case SessionType.Anonymous:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.AnonymousShoppingCartToken);
                    break;
                case SessionType.Authenticated:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.SignedInShoppingCartToken);
                    break;
                default:
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.AnonymousShoppingCartToken);
                    CookieManager.DeleteCookie(HttpContext.Current, CookieConstants.SignedInShoppingCartToken);
                    break;
            }
        }

        /// <summary>
        /// Converts a decimal value to currency string.
        /// </summary>
        /// <param name="amount">The starting amount.</param>
        /// <returns>The current currency amount.</returns>
        public static string ToCurrencyString(this decimal amount)
        {
            return amount.ToCurrencyString(CultureInfo.InvariantCulture.Name);
        }

        /// <summary>
        /// Converts a decimal value to currency string.
        /// </summary>
        /// <param name="amount">The starting amount.</param>
        /// <param name="cultureName">The name of the culture used to format the value.</param>
        /// <returns>The current currency amount.</returns>
        public static string ToCurrencyString(this decimal amount, string cultureName)
        {
            var channelCurrencyStringTemplate = Utilities.GetChannelCurrencyStringTemplate(cultureName);
            var cultureInfo = !string.IsNullOrWhiteSpace(cultureName) ? new CultureInfo(cultureName) : CultureInfo.InvariantCulture;
            var amountFormatted = amount.ToString("N2", cultureInfo); // This should match the culture of the channel in which the currency is being displayed.
            var result = string.Format(cultureInfo, channelCurrencyStringTemplate, amountFormatted);
            return result;
        }

        /// <summary>
        /// Get the currency string template of the current channel.
        /// </summary>
        /// <param name="cultureName">The name of the culture used to format the value.</param>
        /// <returns>
        /// The currency string template of the current channel.
        /// </returns>
        /// <remarks>{0} is used as a place holder for decimal amounts.</remarks>
        public static string GetChannelCurrencyStringTemplate(string cultureName)
        {
            var cultureInfo = !string.IsNullOrWhiteSpace(cultureName) ? new CultureInfo(cultureName) : CultureInfo.InvariantCulture;

            var channelCurrencySymbol = CrtUtilities.GetChannelCurrencySymbol();
            var currencyPositivePattern = cultureInfo.NumberFormat.CurrencyPositivePattern;
            if (currencyPositivePattern % 2 == 0)
            {
                return channelCurrencySymbol + "{0}";
            }
            else
            {
                return "{0}" + channelCurrencySymbol;
            }
        }

        /// <summary>
        /// Processes an exception to extract any relevant information and map them to appropriate error codes.
        /// </summary>
        /// <param name="ex">The exception that was encountered.</param>
        /// <returns>A collection of mapped response errors.</returns>
        public static IEnumerable<ResponseError> HandleException(Exception ex)
        {
            if (ex == null)
            {
                ex = new ArgumentNullException("ex", "Exception cannot be null.");
            }

            var responseErrors = new Collection<ResponseError>();
            var exceptionType = ex.GetType();

            if (exceptionType == typeof(NotificationException))
            {
                responseErrors.AddRange(ProcessNotificationException((NotificationException)ex));
            }
            else if (exceptionType == typeof(DataValidationException))
            {
                responseErrors.AddRange(ProcessDataValidationException((DataValidationException)ex));
            }
            else if (exceptionType == typeof(PaymentException))
            {
                responseErrors.AddRange(ProcessCommerceRuntimeException((CommerceRuntimeException)ex));
            }
            else if (exceptionType == typeof(CommerceRuntimeException))
            {
                responseErrors.AddRange(ProcessCommerceRuntimeException((CommerceRuntimeException)ex));
            }
            else if (exceptionType == typeof(AggregateException))
            {
                responseErrors.AddRange(ProcessAggregateException((AggregateException)ex));
            }
            else
            {
                // Handle all other exceptions.
                responseErrors.AddRange(ProcessUnrecognizedException(ex));
            }

            responseErrors = GetUniqueErrorMessageResponseErrors(responseErrors);
            return responseErrors;
        }

        /// <summary>
        /// Sets the checkout cart id in cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="checkoutCartId">The checkout cart id.</param>
        internal static void SetCheckoutCartIdInCookie(SessionType sessionType, string checkoutCartId)
        {
            string cookieName = Utilities.GetCartTokenCookieName(sessionType, CartType.CheckoutCart);
            CookieManager.SetResponseCookieValue(HttpContext.Current, cookieName, checkoutCartId, DateTime.Now.AddMinutes(Utilities.SessionTokenCookieMinutesUntilExpiration), false, true);
        }

        /// <summary>
        /// Sets the shopping cart id in cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <param name="shoppingCartId">The shopping cart id.</param>
        internal static void SetShoppingCartIdInCookie(SessionType sessionType, string shoppingCartId)
        {
            string cookieName = Utilities.GetCartTokenCookieName(sessionType, CartType.Shopping);
            CookieManager.SetResponseCookieValue(HttpContext.Current, cookieName, shoppingCartId, DateTime.Now.AddMinutes(Utilities.SessionTokenCookieMinutesUntilExpiration), false, true);
        }

        /// <summary>
        /// Gets the shopping cart id from cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <returns>The shopping cart id.</returns>
        internal static string GetShoppingCartIdFromCookie(SessionType sessionType)
        {
            string cookieName = Utilities.GetCartTokenCookieName(sessionType, CartType.Shopping);
            return CookieManager.GetRequestCookieValue(HttpContext.Current, cookieName);
        }

        /// <summary>
        /// Gets the checkout cart id from cookie.
        /// </summary>
        /// <param name="sessionType">The session type.</param>
        /// <returns>The checkout cart id.</returns>
        internal static string GetCheckoutCartIdFromCookie(SessionType sessionType)
        {
            string cookieName = Utilities.GetCartTokenCookieName(sessionType, CartType.CheckoutCart);
            return CookieManager.GetRequestCookieValue(HttpContext.Current, cookieName);
        }

        /// <summary>
        /// Gets the type of the session.
        /// </summary>
        /// <returns>The session type.</returns>
        internal static SessionType GetSessionType()
        {
            var customerId = Utilities.GetCustomerIdFromCookie();

            var sessionType = SessionType.Anonymous;

            if (!string.IsNullOrEmpty(customerId))
            {
                sessionType = SessionType.Authenticated;
            }

            return sessionType;
        }

        /// <summary>
        /// Sets the customer id in cookie.
        /// </summary>
        /// <param name="customerId">The customer id.</param>
        internal static void SetCustomerIdInCookie(string customerId)
        {
            string cookieName = CookieConstants.CustomerIdToken;
            CookieManager.SetResponseCookieValue(HttpContext.Current, cookieName, customerId, DateTime.Now.AddMinutes(Utilities.SessionTokenCookieMinutesUntilExpiration), false, true);
        }

        /// <summary>
        /// Gets the customer id from cookie.
        /// </summary>
        /// <returns>The customer id.</returns>
        internal static string GetCustomerIdFromCookie()
        {
            var cookieName = CookieConstants.CustomerIdToken;
            var customerId = CookieManager.GetRequestCookieValue(HttpContext.Current, cookieName);

            if (!string.IsNullOrWhiteSpace(customerId))
            {
                return customerId;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Clear the customer id cookie.
        /// </summary>
        internal static void ClearCustomerIdFromCookie()
        {
            string cookieName = CookieConstants.CustomerIdToken;
            CookieManager.DeleteCookie(HttpContext.Current, cookieName);
        }

        /// <summary>
        /// Sets the culture id in cookie.
        /// </summary>
        /// <param name="language">The language culture identifier.</param>
        internal static void SetCultureIdInCookie(string language)
        {
            string cookieName = CookieConstants.CultureIdToken;
            CookieManager.SetResponseCookieValue(HttpContext.Current, cookieName, language, DateTime.Now.AddMinutes(Utilities.SessionTokenCookieMinutesUntilExpiration), false, false);
        }

        /// <summary>
        /// Gets the culture id from cookie.
        /// </summary>
        /// <returns>The culture id.</returns>
        internal static string GetCultureIdFromCookie()
        {
            var cookieName = CookieConstants.CultureIdToken;
            var cultureId = CookieManager.GetRequestCookieValue(HttpContext.Current, cookieName);

            if (!string.IsNullOrWhiteSpace(cultureId))
            {
                return cultureId;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Clear the culture id cookie.
        /// </summary>
        internal static void ClearCultureIdFromCookie()
        {
            string cookieName = CookieConstants.CultureIdToken;
            CookieManager.DeleteCookie(HttpContext.Current, cookieName);
        }

        /// <summary>
        /// Executes an action and processes any exceptions that occur as part of execution.
        /// </summary>
        /// <param name="response">The response that will have the response errors added, if any.</param>
        /// <param name="action">The action to execute.</param>
        internal static void ExecuteAndHandleExceptions(ServiceResponse response, Action action)
        {
            if (response == null || response.Errors == null)
            {
                return;
            }

            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                response.Errors.AddRange(Utilities.HandleException(ex));
            }
        }

        internal static void LoadProductDetails(ShoppingCart cart)
        {
            foreach (var item in cart.Items)
            {
                var json = JsonConvert.DeserializeObject<Dictionary<string, object>>(item.ProductDetails);

                object imageUrl;
                json.TryGetValue("ImageUrl", out imageUrl);
                object productUrl;
                json.TryGetValue("ProductUrl", out productUrl);

                item.Image = new ImageInfo { Url = imageUrl as string, AltText = string.Empty };
                item.ProductUrl = productUrl as string;
            }
        }

        /// <summary>
        /// Determines whether the current user is signed in based on the customer ID cookie.
        /// </summary>
        /// <returns>A value indicating whether the current user is signed in.</returns>
        private static bool IsCurrentUserSignedIn()
        {
            return !string.IsNullOrWhiteSpace(GetCustomerIdFromCookie());
        }

        /// <summary>
        /// Process a notification exception.
        /// </summary>
        /// <param name="notificationException">The notification exception that was encountered.</param>
        /// <returns>The response error resulting from the notification exception.</returns>
        private static IEnumerable<ResponseError> ProcessNotificationException(NotificationException notificationException)
        {
            Collection<ResponseError> responseErrors;
            Type exceptionType = notificationException.InnerException.GetType();
            if (exceptionType == typeof(DataValidationException))
            {
                // Commerce query thrown a data validation exception. We will map it based on the correct error resource for this exception type.
                responseErrors = ProcessDataValidationException((DataValidationException)notificationException.InnerException);
            }
            else if (exceptionType == typeof(ConfigurationException) || exceptionType == typeof(CommerceRuntimeException))
            {
                responseErrors = ProcessCommerceRuntimeException((CommerceRuntimeException)notificationException.InnerException);
            }
            else
            {
                // Handle all other exceptions.
                responseErrors = ProcessUnrecognizedException(notificationException.InnerException);
            }

            return responseErrors;
        }

        /// <summary>
        /// Process a commerce runtime exception.
        /// </summary>
        /// <param name="ex">The commerce runtime exception that was encountered.</param>
        /// <returns>The response error resulting from the commerce runtime exception.</returns>
        private static Collection<ResponseError> ProcessCommerceRuntimeException(CommerceRuntimeException ex)
        {
            var responseErrors = new Collection<ResponseError>();
            var errorMessage = Utilities.GetErrorMessage(ex.ErrorResourceId, typeof(CommerceRuntimeException));

            var responseError = new ResponseError
            {
                ErrorCode = ex.ErrorResourceId,
                ErrorMessage = errorMessage,
                Source = ex.Source,
                StackTrace = ex.StackTrace,
                ExtendedErrorMessage = ex.InnerException != null ? ex.InnerException.Source + " ------------ " + ex.InnerException.Message + " ------------ " + ex.InnerException.StackTrace : string.Empty
            };

            responseErrors.Add(responseError);
            return responseErrors;
        }

        /// <summary>
        /// Process aggregate exceptions.
        /// </summary>
        /// <param name="aggregateException">The aggregate exception that was encountered.</param>
        /// <returns>A collection of response errors resulting from the aggregate exception.</returns>
        private static IEnumerable<ResponseError> ProcessAggregateException(AggregateException aggregateException)
        {
            var responseErrors = new Collection<ResponseError>();
            foreach (var innerException in aggregateException.InnerExceptions)
            {
                var error = innerException.GetType() == typeof(CommerceRuntimeException) ? ProcessCommerceRuntimeException((CommerceRuntimeException)innerException) : ProcessUnrecognizedException(innerException);

                responseErrors.AddRange(error);
            }

            return responseErrors;
        }

        /// <summary>
        /// Process unrecognized exceptions.
        /// </summary>
        /// <param name="ex">The unrecognized exception that was encountered.</param>
        /// <returns>A response error resulting from the unrecognized exception.</returns>
        private static Collection<ResponseError> ProcessUnrecognizedException(Exception ex)
        {
            var responseErrors = new Collection<ResponseError>();
            var responseError = new ResponseError
            {
                ErrorCode = string.Empty,
                ErrorMessage = ex.Message,
                Source = ex.Source,
                StackTrace = ex.StackTrace,
                ExtendedErrorMessage = ex.InnerException != null ? ex.InnerException.Source + " ------------ " + ex.InnerException.Message + " ------------ " + ex.InnerException.StackTrace : string.Empty
            };

            responseErrors.Add(responseError);
            return responseErrors;
        }

        /// <summary>
        /// Process data validation exceptions.
        /// </summary>
        /// <param name="exception">The data validation exception that was encountered.</param>
        /// <returns>A collection of response errors resulting from the data validation exception.</returns>
        private static Collection<ResponseError> ProcessDataValidationException(DataValidationException exception)
        {
            var responseErrors = new Collection<ResponseError>();
            if (exception.ValidationResults.Count == 0)
            {
                var responseError = ProcessDataValidationExceptionHelper(exception.ErrorResourceId, exception);
                responseErrors.Add(responseError);
            }
            else
            {
                foreach (var validationResult in exception.ValidationResults)
                {
                    var errorResourceId = validationResult.ErrorResourceId;
                    if (errorResourceId.Equals("Microsoft_Dynamics_Commerce_Runtime_InvalidShippingAddress"))
                    {
                        errorResourceId = GetSpecificResourceCodeForInvalidShippingAddressException(validationResult);
                    }

                    var responseError = ProcessDataValidationExceptionHelper(errorResourceId, exception);
                    responseErrors.Add(responseError);
                }
            }
            return responseErrors;
        }

        /// <summary>
        /// Gets the specific resource code for invalid shipping address exception.
        /// </summary>
        /// <param name="validationResult">The exception validation result.</param>
        /// <returns>The specific error resource code.</returns>
        private static string GetSpecificResourceCodeForInvalidShippingAddressException(DataValidationFailure validationResult)
        {
            string attributeName;
            if (validationResult.MemberNames.Count > 0)
            {
                attributeName = validationResult.MemberNames.First();
            }
            else
            {
                // Return generic invalid shipping address errorCode in case no member names are specified.
                return validationResult.ErrorResourceId;
            }

            string resourceCode;

            switch (attributeName)
            {
                case "STATEPROVINCEID":
                    resourceCode = "Microsoft_Dynamics_Commerce_Runtime_InvalidState";
                    break;
                case "City":
                    resourceCode = "Microsoft_Dynamics_Commerce_Runtime_InvalidCity";
                    break;
                case "ZIPPOSTALCODE":
                    resourceCode = "Microsoft_Dynamics_Commerce_Runtime_InvalidZipCode";
                    break;
                default:
                    resourceCode = validationResult.ErrorResourceId;
                    break;
            }

            return resourceCode;
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <param name="errorResourceId">The error resource id.</param>
        /// <param name="exceptionType">The exception type.</param>
        /// <returns>The error message.</returns>
        private static string GetErrorMessage(string errorResourceId, Type exceptionType)
        {
            string result;

            // ResourceManager does not allow us to pass an empty or null error code.
            // If the error code is empty or null we show a generic error message based on the type of exception encountered.
            if (string.IsNullOrWhiteSpace(errorResourceId))
            {
                if (exceptionType == typeof(DataValidationException))
                {
                    result = TransactionService.ServiceResources.GenericValidationError;
                }
                else if (exceptionType == typeof(CommerceRuntimeException))
                {
                    result = TransactionService.ServiceResources.GenericCommerceError;
                }
                else
                {
                    result = TransactionService.ServiceResources.GenericErrorMessage;
                }
            }
            else
            {
                result = TransactionService.ServiceResources.ResourceManager.GetString(errorResourceId);
            }

            return result;
        }

        /// <summary>
        /// Helper to map data validation exceptions.
        /// </summary>
        /// <param name="errorResourceId">The error resource id.</param>
        /// <param name="exception">The exception.</param>
        /// <returns>The response error.</returns>
        private static ResponseError ProcessDataValidationExceptionHelper(string errorResourceId, Exception exception)
        {
            var errorMessage = GetErrorMessage(errorResourceId, typeof(DataValidationException));

            var responseError = new ResponseError
            {
                ErrorCode = errorResourceId,
                ErrorMessage = errorMessage,
                Source = exception.Source,
                StackTrace = exception.StackTrace,
                ExtendedErrorMessage = exception.InnerException != null ? exception.InnerException.Source + " ------------ " + exception.InnerException.Message + " ------------ " + exception.InnerException.StackTrace : string.Empty
            };
            return responseError;
        }

        /// <summary>
        /// Gets the unique error message response errors.
        /// </summary>
        /// <param name="responseErrors">The response errors.</param>
        /// <returns>The unique error messages.</returns>
        /// <remarks>This method ensures the response errors have unique error messages by grouping response errors together.</remarks>
        private static Collection<ResponseError> GetUniqueErrorMessageResponseErrors(IEnumerable<ResponseError> responseErrors)
        {
            var result = new Collection<ResponseError>();
            var seenMessages = new HashSet<string>();
            foreach (var responseError in responseErrors)
            {
                var message = responseError.ErrorMessage ?? string.Empty;
                if (!seenMessages.Contains(message))
                {
                    result.Add(responseError);
                    seenMessages.Add(message);
                }
            }

            return result;
        }
    }
}
