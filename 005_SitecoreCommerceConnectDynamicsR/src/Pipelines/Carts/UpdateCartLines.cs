/*
 * Replaces the lines of a cart on the Dynamics retail shopping cart service. Each request line is
 * translated into a service transaction item, and the items are sent with the cart's external id
 * and the customer account number found from its user id. On success the returned cart is
 * translated into the result. On service errors the request's own cart is returned, tagged with
 * those errors. Argument and lookup exceptions mark the result failed instead of propagating.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
  using System;
  using System.Linq;
  using global::CommerceServer.Core;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services.Carts;
  using Sitecore.Diagnostics;

  public class UpdateCartLines : DynamicsCartProcessor
  {
    public override void Process([NotNull] ServicePipelineArgs args)
    {
      UpdateCartLinesRequest response;
      CartResult result;
      PipelineUtility.ValidateArguments(args, out response, out result);

      try
      {
        Assert.IsNotNull(response.Cart, "request.Cart");
        Assert.IsNotNullOrEmpty(response.Cart.UserId, "request.Cart.UserId");
        Assert.IsNotNull(response.Lines, "request.Lines");

        var customerAccountNumber = GetCustomerAccountNumber(response.Cart.UserId);
        var id = response.Cart.ExternalId;

        // Every request line must be a CommerceCartLine, because Cast throws on any other type.
        var lines = from cartLine in response.Lines.Cast<CommerceCartLine>()
                    select this.TranslateEntityToShoppingCartItem(cartLine, new TransactionItem(), result) as TransactionItem;

        // ToArray runs the deferred query here, so all lines are translated before the service
        // client is opened.
        var items = lines.ToArray();

        using (var client = GetClient())
        {
          var soapResult = client.UpdateItemsExtended(id, customerAccountNumber, items, ShoppingCartDataLevel.All);
          result.Success = PipelineUtility.HandleResponseErrors(soapResult.Errors, result);
          if (result.Success)
          {
            var cart = response.Cart;
            // The cart is rebuilt from the service's ShoppingCart; the request cart only supplies
            // the user, shop and customer identifiers.
            result.Cart = this.TranslateShoppingCartToEntity(soapResult.ShoppingCart, result, cart.UserId, cart.ShopName, cart.CustomerId) as Cart;
          }
          else
          {
            var cart = response.Cart;
            // The basket errors are built from the messages that HandleResponseErrors added to
            // result, so this step must come after that call.
            cart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
            result.Cart = cart;
          }
        }
      }
      catch (ArgumentException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }
      catch (CommerceContextItemNotFoundException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }
      catch (EntityDoesNotExistException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      // This call comes after the catch blocks, so the base step runs for both successful results
      // and results marked failed.
      base.Process(args);
    }
  }
}
