/*
 * Removes a promotion code from a Dynamics shopping cart and returns the recalculated cart.
 * Process checks the cart, its user id and the code, then calls the shopping cart service. On
 * success it translates the returned cart using the request cart's user id, shop name and customer
 * id. On failure it returns the request cart with basket errors attached. ArgumentException,
 * EntityDoesNotExistException and CommerceContextItemNotFoundException each become a failure
 * message, after which base processing still runs.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using Connect.CommerceServer;
    using Connect.CommerceServer.Orders.Pipelines;
    using Sitecore.Commerce.Pipelines;

    using global::CommerceServer.Core;

    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.Services.Carts;
    using Sitecore.Diagnostics;

    /// <summary>
    /// The remove coupon code from cart.
    /// </summary>
    public class RemovePromoCodeFromCart : DynamicsCartProcessor
    {
        /// <summary>
        /// The process. 
        /// </summary>
        /// <param name="args">
        /// The args. 
        /// </param>
        public override void Process(ServicePipelineArgs args)
        {
            RemovePromoCodeRequest request;
            RemovePromoCodeResult result;

            // ReSharper disable MaximumChainedReferences
            PipelineUtility.ValidateArguments(args, out request, out result);
            try
            {
                Assert.IsNotNull(request.Cart, "request.Cart");
                Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Assert.IsNotNullOrEmpty(request.PromoCode, "request.PromoCode");

                var customerAccountNumber = this.GetCustomerAccountNumber(request.Cart.UserId);
                var shoppingCartId = request.Cart.ExternalId;

                using (var client = this.GetClient())
                {
                    // False is passed as the add-or-remove flag, and ShoppingCartDataLevel.All
                    // asks for the full cart so it can be translated back.
                    var response = client.AddOrRemovePromotionCodeExtended(shoppingCartId, customerAccountNumber, request.PromoCode, false, ShoppingCartService.ShoppingCartDataLevel.All);

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
                    if (result.Success)
                    {
                        Cart cart = request.Cart;
                        result.Cart = this.TranslateShoppingCartToEntity(response.ShoppingCart, result, 
                                                                         cart.UserId, cart.ShopName, cart.CustomerId);
                    }
                    else
                    {
                        // No translation on failure: the caller gets back its own cart, now
                        // carrying basket errors built from the collected system messages.
                        Cart cart = request.Cart;
                        cart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
                        result.Cart = cart;
                    }
                }
            }
            catch (ArgumentException argumentException)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(argumentException));
            }

            catch (EntityDoesNotExistException commerceServerException)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(commerceServerException));
            }

            catch (CommerceContextItemNotFoundException cartNotFoundException)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(cartNotFoundException));
            }

            // Runs after success, failure or any of the three caught exceptions.
            base.Process(args);
        }
    }
}
