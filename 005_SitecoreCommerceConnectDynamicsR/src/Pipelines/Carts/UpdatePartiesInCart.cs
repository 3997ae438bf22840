/*
 * Sends a cart's shipping address to the Dynamics checkout service and returns the updated cart.
 * Process picks the party named "Shipping" from the request. It translates that party into a
 * service Address and calls UpdateOrderShippingAddress. On success it translates the returned
 * cart; otherwise it returns the request cart with basket errors. Parties with any other name are
 * not sent.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using System.Linq;
    using CheckoutService;

    using Connect.CommerceServer.Orders.Models;

    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services.Carts;

    using Sitecore.Diagnostics;

    /// <summary>
    /// Represents the update parties in cart pipeline processor.
    /// </summary>
    public class UpdatePartiesInCart : DynamicsPipelineServiceProcessor<IExtendedCheckoutServiceChannel>
    {
        /// <summary>
        /// Processes the pipeline arguments.
        /// </summary>
        /// <param name="args">The pipeline argument.</param>
        public override void Process(ServicePipelineArgs args)
        {
            UpdatePartiesRequest request;
            UpdatePartiesResult result;

            // ReSharper disable once MaximumChainedReferences
            PipelineUtility.ValidateArguments(args, out request, out result);
            try
            {
                Assert.IsNotNull(request.Cart, "request.Cart");
                Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Assert.IsNotNull(request.Parties, "request.Parties");

                // The name comparison ignores case and skips empty names; Cast throws if a party
                // is not a CommerceParty, and SingleOrDefault throws if two parties are named
                // "Shipping".
                var shippingParty = request.Parties.Cast<CommerceParty>().SingleOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("Shipping", StringComparison.OrdinalIgnoreCase));
                if (shippingParty == null)
                {
                    // With no shipping party the method returns before base.Process, leaving
                    // result exactly as it arrived.
                    return;
                }

                var cart = request.Cart;
                string customerAccountNumber = this.GetCustomerAccountNumber(cart.UserId);
                var shoppingCartId = request.Cart.ExternalId;
                // The address is translated before the client is opened, so translation problems
                // surface before any service call.
                Address shippingAddress = (Address)TranslateEntityToAddress(shippingParty, new Address(), result);
                using (var client = this.GetClient())
                {
                    var response = client.UpdateOrderShippingAddress(shoppingCartId, customerAccountNumber, shippingAddress, CheckoutService.ShoppingCartDataLevel.All);
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
                    if (result.Success)
                    {
                        result.Cart = this.TranslateShoppingCartToEntity(response.ShoppingCart, result,
                                                                         cart.UserId, cart.ShopName, cart.CustomerId);
                    }
                    else
                    {
                        // On failure the request cart is returned unchanged apart from basket
                        // errors built from the system messages.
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

            // Reached after a completed call or a caught ArgumentException, but not after the
            // early return above.
            base.Process(args);
        }
    }
}
