/*
 * Applies a promotion code to a cart through the Dynamics Retail shopping cart service as a cart
 * pipeline processor. It validates the request, resolves the customer account number from the
 * cart's user id, and sends the cart's external id with the code to the service. On success the
 * cart returned by the service is translated into a commerce Cart entity; on failure the request's
 * own cart is returned with basket errors attached. Argument, missing-context and missing-entity
 * exceptions become failure messages, and the base processor runs after both the normal and the
 * caught-exception paths.
 */
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using System;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    public class AddPromoCodeToCart : DynamicsCartProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            AddPromoCodeRequest request;
            AddPromoCodeResult result;
            PipelineUtility.ValidateArguments<AddPromoCodeRequest, AddPromoCodeResult>(args, out request, out result);

            try
            {
                Assert.IsNotNull(request.Cart, "request.Cart");
                Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Assert.IsNotNullOrEmpty(request.PromoCode, "request.PromoCode");

                // The service identifies the customer by account number, not by the Sitecore user
                // id, so the lookup must come before the call.
                string customerAccountNumber = GetCustomerAccountNumber(request.Cart.UserId);

                string cartId = request.Cart.ExternalId;

                using (IExtendedShoppingCartServiceChannel client = this.GetClient())
                {
                    ShoppingCartResponse response = client.AddOrRemovePromotionCodeExtended(cartId, customerAccountNumber, request.PromoCode, true, ShoppingCartDataLevel.All);

                    // Success comes from the service's error list, and the branch below depends on
                    // it.
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        var cart = request.Cart;

                        result.Cart = (Sitecore.Commerce.Entities.Carts.Cart)TranslateShoppingCartToEntity(response.ShoppingCart, result, cart.UserId, cart.ShopName, cart.CustomerId);
                    }
                    else
                    {
                        // The request's cart object itself is reused, so the error property is
                        // also set on the cart the caller passed in.
                        Sitecore.Commerce.Entities.Carts.Cart newCart = request.Cart;
                        newCart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
                        result.Cart = newCart;

                        // This extra message is added on top of the service's messages only when
                        // the cart has no lines.
                        if (newCart.Lines.Count == 0)
                        {
                            result.SystemMessages.Add(new SystemMessage { Message = Translate.Text("Unable to apply a promotion code if the cart is empty") });
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (CommerceContextItemNotFoundException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (global::CommerceServer.Core.EntityDoesNotExistException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Exception types other than the three caught above skip this call.
            base.Process(args);
        }
    }
}
