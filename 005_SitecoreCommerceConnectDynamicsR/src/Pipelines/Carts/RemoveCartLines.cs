/*
 * Removes lines from a Dynamics Retail shopping cart as one pipeline step. The cart's external
 * lines are identified by their ExternalCartLineId and sent in one RemoveItemsExtended call
 * together with the resolved customer account number. A successful response replaces the result
 * cart with the translated service cart. A failed one returns the request's cart with its errors
 * attached.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using System.Linq;
    using Connect.CommerceServer;
    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.Services.Carts;
    using ShoppingCartService;
    using Utilities;

    public class RemoveCartLines : DynamicsCartProcessor
    {
        public override void Process(Commerce.Pipelines.ServicePipelineArgs args)
        {
            RemoveCartLinesRequest request;
            CartResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Sitecore.Diagnostics.Assert.IsNotNull(request.Cart, "request.Cart");
                Sitecore.Diagnostics.Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Sitecore.Diagnostics.Assert.IsNotNull(request.Lines, "request.Lines");

                var userId = this.GetCustomerAccountNumber(request.Cart.UserId);
                var id = request.Cart.ExternalId;
                // Ids are passed as they are, so empty Lines sends an empty array.
                var lineIds = request.Lines.Select(line => line.ExternalCartLineId).ToArray();

                using (var client = this.GetClient())
                {
                    var response = client.RemoveItemsExtended(id, userId, lineIds, ShoppingCartDataLevel.All);
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        var requestCart = request.Cart;
                        result.Cart = (Cart)this.TranslateShoppingCartToEntity(response.ShoppingCart, result, requestCart.UserId, requestCart.ShopName, requestCart.CustomerId);
                    }
                    else
                    {
                        // The errors are written onto the caller's own Cart instance before it is
                        // returned.
                        var cart = request.Cart;
                        cart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
                        result.Cart = cart;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Other exception types propagate and skip base.Process.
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

            // Runs after success and after each handled failure, with result already filled in.
            base.Process(args);
        }
    }
}
