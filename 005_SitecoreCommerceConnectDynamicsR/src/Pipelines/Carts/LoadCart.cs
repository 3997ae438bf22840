namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using System.Linq;
    using Connect.CommerceServer;
    using Sitecore.Commerce.Data.Customers;
    using Sitecore.Commerce.Entities.Customers;
    using Globalization;
    using ShoppingCartService;
    using Utilities;

    /// <summary>
    /// Defines the logic for loading a cart from a DynamicsRetail site.
    /// </summary>
    public class LoadCart : DynamicsCartProcessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoadCart"/> class.
        /// </summary>
        /// <param name="userRepository">The user repository.</param>
        public LoadCart(IUserRepository userRepository)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(userRepository, "userRepository");
            this.UserRepository = userRepository;
        }

        /// <summary>
        /// Gets or sets the user repository.
        /// </summary>
        /// <value>The user repository.</value>
        protected IUserRepository UserRepository { get; set; }

        /// <summary>
        /// Gets or sets the commerce user.
        /// </summary>
        /// <value>The commerce user.</value>
        protected CommerceUser CommerceUser { get { return commerceUser; } set { commerceUser = value; } }

        [ThreadStatic]
        private static CommerceUser commerceUser;

        /// <summary>
        /// Processes the specified message.
        /// </summary>
        /// <param name="args">The message.</param>
        public override void Process(Commerce.Pipelines.ServicePipelineArgs args)
        {
            Commerce.Services.Carts.LoadCartRequest request;
            Commerce.Services.Carts.CartResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Sitecore.Diagnostics.Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");

                // Reset on every call so that a user found on an earlier call cannot supply the
                // channel id for this one. GetCustomerAccountNumber sets it again only on the
                // repository lookup path.
                this.CommerceUser = null;
                var customerId = this.GetCustomerAccountNumber(request.UserId);

                // Doubles as the guest flag for the cookies written below.
                var replaceCookies = !Sitecore.Security.Accounts.User.Current.IsAuthenticated;
                var cartId = this.GetCartId(request);
                // A configured ChannelId wins. Otherwise the user's "ChannelId" property is used.
                // Otherwise it is empty. A user is only present when the user id was neither an
                // int nor a GUID.
                var channelId = string.IsNullOrEmpty(this.ChannelId) ? this.CommerceUser != null ? this.CommerceUser.GetPropertyValue("ChannelId") as string : string.Empty : this.ChannelId;

                using (var client = this.GetClient(channelId))
                {
                    var response = client.GetShoppingCartExtended(cartId, customerId, ShoppingCartDataLevel.All);
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    // A successful response without a cart is handled as a missing cart.
                    if (result.Success && response.ShoppingCart != null)
                    {
                        // Check if any cart items were added with an invalid SKU
                        var cart = this.HandleInvalidCartItems(customerId, result, response.ShoppingCart);

                        // request.UserId is passed for both the user and the customer arguments.
                        result.Cart = (Commerce.Entities.Carts.Cart)this.TranslateShoppingCartToEntity(cart, result, request.UserId, request.ShopName, request.UserId);
                    }
                    else
                    {
                        this.HandleCartNotFound(request, result, response);
                    }
                }

                // Cookies are rewritten only when ChannelId is configured on the processor, not
                // when the channel came from the user.
                if (result.Cart != null && !string.IsNullOrEmpty(this.ChannelId))
                {
                    CookieManager.ClearResponseCookies();
                    CookieManager.SetResponseCookies(replaceCookies, result.Cart.ExternalId, customerId);
                }
            }
            catch (CommerceContextItemNotFoundException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (global::CommerceServer.Core.EntityDoesNotExistException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            base.Process(args);
        }

        /// <summary>
        /// Gets the cart identifier from the request or cookie.
        /// </summary>
        /// <param name="request">The request.</param>
        protected virtual string GetCartId(Commerce.Services.Carts.LoadCartRequest request)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(request, "request");

            var cartId = request.CartId;

            var isGuest = !Sitecore.Security.Accounts.User.Current.IsAuthenticated;
            var cartCookieValue = CookieManager.GetCartCookieValue(isGuest);

            var newCartId = Guid.NewGuid().ToString();
            // Order of precedence: request id, then cookie, then a new GUID. A request id equal to
            // Guid.Empty counts as missing.
            if (!string.IsNullOrEmpty(cartId) && !cartId.Equals(Guid.Empty.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                newCartId = cartId;
            }
            else if (!string.IsNullOrEmpty(cartCookieValue))
            {
                newCartId = cartCookieValue;
            }

            return newCartId;
        }

        /// <summary>
        /// Handles the scenario where a cart is not found in the Commerce Server site. New Cart
        /// object are returned through the <paramref name="result"/> parameter along with a
        /// corresponding status and message.
        /// </summary>
        /// <param name="request">The original request.</param>
        /// <param name="result">The result of the cart request.</param>
        /// <param name="response">The response received from the Commerce Server site. This response is expected to contain an error about the cart not being found.</param>
        protected virtual void HandleCartNotFound(
            Commerce.Services.Carts.LoadCartRequest request,
            Commerce.Services.Carts.CartResult result,
            ShoppingCartResponse response)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(request, "request");
            Sitecore.Diagnostics.Assert.ArgumentNotNull(result, "result");
            Sitecore.Diagnostics.Assert.ArgumentNotNull(response, "response");

            // A cart counts as missing when any error code contains "CartNotFound", or when there
            // are no errors and no cart. Any other error leaves the failure result as it is.
            var cartNotFound = response.Errors.Any(e => !string.IsNullOrEmpty(e.ErrorCode) && e.ErrorCode.Contains("CartNotFound")) ||
                (!response.Errors.Any() && response.ShoppingCart == null);

            if (!cartNotFound)
            {
                return;
            }

            // A missing cart is not a failure. A new empty cart is returned with success and no
            // messages.
            result.Success = true;
            result.SystemMessages.Clear();

            var shoppingCart = new ShoppingCart
            {
                CartId = this.GetCartId(request),
                CartType = CartType.None
            };

            result.Cart = (Commerce.Entities.Carts.Cart)this.TranslateShoppingCartToEntity(shoppingCart, result, request.UserId, request.ShopName, request.UserId);
        }

        /// <summary>
        /// Remove invalid cart items
        /// </summary>
        /// <param name="customerId">Customer ID of cart owner.</param>
        /// <param name="result">The cart result.</param>
        /// <param name="cart">The shopping cart.</param>
        /// <returns>The updated shopping cart.</returns>
        protected virtual ShoppingCart HandleInvalidCartItems(string customerId, Commerce.Services.Carts.CartResult result, ShoppingCart cart)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(customerId, "customerId");
            Sitecore.Diagnostics.Assert.ArgumentNotNull(result, "result");
            Sitecore.Diagnostics.Assert.ArgumentNotNull(cart, "response");

            // Lines with empty ProductDetails count as invalid and are removed.
            var expiredLines = cart.Items.Where(item => string.IsNullOrEmpty(item.ProductDetails)).Select(item => item.LineId).ToList();
            if (!expiredLines.Any())
            {
                return cart;
            }

            // Remove invalid cart lines
            using (var client = this.GetClient())
            {
                var response = client.RemoveItemsExtended(
                cart.CartId,
                customerId,
                expiredLines.ToArray(),
                ShoppingCartDataLevel.All);

                // If removal reports any error, the original cart, still holding the bad lines, is
                // returned and no message is added.
                if (response.Errors.ToList().Any())
                {
                    return cart;
                }

                // Success stays true. The shopper is only told that items were removed.
                result.SystemMessages.Add(new Commerce.Services.SystemMessage { Message = Translate.Text("One or more items were removed from your cart due to an unexpected issue") });

                return response.ShoppingCart;
            }
        }

        /// <summary>
        /// Gets the customer account number.
        /// </summary>
        /// <param name="userId">The user ID.</param>
        protected override string GetCustomerAccountNumber(string userId)
        {
            // if 'userId' is a number, then just use it as the account.
            if (int.TryParse(userId, out var _))
            {
                // An id that parses as an int, e.g. "1234", is used as the account number itself.
                // "3000000000" is beyond int range and falls through to the lookup.
                return userId;
            }

            // if 'userId' is a GUID, then somehow you're anonymous
            if (Guid.TryParse(userId, out var _))
            {
                // A GUID user id means an anonymous visitor, so there is no account number.
                return string.Empty;
            }

            // This is the only path that sets CommerceUser, which Process reads for the channel
            // id. An unknown user gives an empty account number.
            this.CommerceUser = this.UserRepository.Get(userId);
            return this.CommerceUser != null ? this.CommerceUser.ExternalId : string.Empty;
        }
    }
}
