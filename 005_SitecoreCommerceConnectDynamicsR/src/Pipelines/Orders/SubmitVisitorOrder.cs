namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using CheckoutService;
  using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Commerce.Entities.GiftCards;
  using Sitecore.Commerce.Entities.LoyaltyPrograms;
  using Sitecore.Commerce.Entities.Orders;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Services;
  using Sitecore.Commerce.Services.Orders;
  using Sitecore.Diagnostics;

  /// <summary>
  /// Submit order for visitor pipeline processor.
  /// </summary>
  public class SubmitVisitorOrder : DynamicsPipelineServiceProcessor<IExtendedCheckoutServiceChannel>
  {
    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The submit visitor order pipeline arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      // Declared as the DynamicsRetail request type rather than the general Services.Orders one,
      // so the request must carry UserEmail and ValidateArguments binds to that type.
      Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders.SubmitVisitorOrderRequest request;
      SubmitVisitorOrderResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // An ArgumentException thrown by these asserts is caught below and turned into a failed
        // result with a message instead of escaping the pipeline.
        Assert.IsNotNull(request.Cart, "request.Cart");
        Assert.IsNotNull(request.UserEmail, "request.UserEmail");

        Cart cart = request.Cart;

        string customerAccountNumber = this.GetCustomerAccountNumber(cart.UserId);

        string cartId = cart.ExternalId;

        // Payments are built before the channel is opened, so a missing Cart.Payment or party id
        // fails the step without any service call.
        List<TenderDataLine> payments = this.GetTenderDataLines(request, result);

        // call CheckoutService
        using (IExtendedCheckoutServiceChannel client = this.GetClient())
        {
          // The cart is identified to the service by its ExternalId, not by the cart's own id.
          ExtendedCreateSalesOrderResponse response = client.CreateOrderExtended(cartId, customerAccountNumber, payments.ToArray(), request.UserEmail);

          // check errors
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          if (result.Success)
          {
            // The order is translated first because UpdateOrderWithCartPayment reads result.Order
            // and would fail on a null order.
            result.Order = this.TranslateOrderToEntity(response.SalesOrder, result);
            this.UpdateOrderWithCartPayment(result, request);
            
            // setting additional cart-order details
            result.Order.ShopName = cart.ShopName;
            result.Order.UserId = cart.UserId;

            // no errors; let's remove the Cart from a successful submit
            result.CartWithErrors = null;
            // Clearing the stored errors keeps a later read of this cart from surfacing messages
            // from an earlier failed submit.
            cart.SetPropertyValue("_Basket_Errors", null); // propertyName.CartErrors

            CookieManager.ClearResponseCookies();

            // The customer's cached profile is dropped after a placed order so the next read
            // fetches it fresh from the service.
            ProfileManager.RemoveFromCache(customerAccountNumber);
          }
          else
          {
            result.Order = null;

            // Put the errors (to be surfaced to the user) to the shopping cart object
            var basketErrors = PipelineUtility.CreateBasketErrors(result.SystemMessages); // BasketErrors
            // The errors are stored on the cart as one string so they travel with the cart
            // returned in CartWithErrors.
            cart.SetPropertyValue("_Basket_Errors", basketErrors);

            // we need to pass/serialize back the cart in order to have a record of errors
            // in the cart
            result.CartWithErrors = cart;
          }
        }
      }
      catch (ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      base.Process(args);
    }

    /// <summary>
    /// Method returns list of payments used within the order.
    /// </summary>
    /// <param name="request">The Visitor Order Submit request</param>
    /// <param name="result">The Visitor Order Submit result.</param>
    /// <returns>The list of payments used within the order.</returns>
    protected virtual List<TenderDataLine> GetTenderDataLines(ServiceProviderRequest request, ServiceProviderResult result)
    {
      // This casts to the Services.Orders request type, which differs from the type Process uses,
      // so an override that passes another request throws InvalidCastException here.
      Cart cart = ((SubmitVisitorOrderRequest)request).Cart;

      Assert.IsNotNull(cart, "SubmitVisitorOrder.GetTenderDataLines.Request.Cart");
      Assert.IsNotNull(cart.Payment, "SubmitVisitorOrder.GetTenderDataLines.Request.Cart.Payment");

      List<TenderDataLine> paymentData = new List<TenderDataLine>();

      // A payment that is none of the three handled types still adds a line with default Amount
      // and no card, gift card or loyalty id.
      foreach (PaymentInfo info in cart.Payment)
      {
        TenderDataLine data = new TenderDataLine();

        // Card payments are checked first; the loyalty and gift card branches only run for payment
        // infos that are not card payments.
        if (info is CommerceCreditCardPaymentInfo)
        {
          CommerceCreditCardPaymentInfo creditCard = info as CommerceCreditCardPaymentInfo;

          Payment payment = new Payment
          {
            CardNumber = creditCard.CreditCardNumber,
            CardType = creditCard.PaymentMethodID,
            CCID = creditCard.ValidationCode,
            ExpirationMonth = creditCard.ExpirationMonth,
            ExpirationYear = creditCard.ExpirationYear,
            NameOnCard = creditCard.CustomerNameOnPayment,
            PaymentAddress = this.GetPaymentAddress(info.PartyID, cart.Parties, result)
          };

          data.Amount = creditCard.Amount;
          data.PaymentCard = payment;
        }
        else if (info is LoyaltyCardPaymentInfo)
        {
          data.Amount = ((LoyaltyCardPaymentInfo)info).Amount;
          data.LoyaltyCardId = info.PaymentMethodID;
        }
        else if (info is GiftCardPaymentInfo)
        {
          data.Amount = ((GiftCardPaymentInfo)info).Amount;
          data.GiftCardId = info.PaymentMethodID;
        }

        paymentData.Add(data);
      }

      return paymentData;
    }

    /// <summary>
    /// Method returns PaymentAddress castet to CheckoutService.Address structure.
    /// </summary>
    /// <param name="partyId">The party id.</param>
    /// <param name="parties">The parties collection.</param>
    /// <param name="result">The visitor order submit result.</param>
    /// <returns>The PaymentAddress castet to CheckoutService.Address structure.</returns>
    protected virtual Address GetPaymentAddress(string partyId, IReadOnlyCollection<Sitecore.Commerce.Entities.Party> parties, ServiceProviderResult result)
    {
      Assert.IsNotNullOrEmpty(partyId, "SubmitVisitorOrder.GetPaymentAddress.partyId");
      Assert.IsNotNull(parties, "SubmitVisitorOrder.GetPaymentAddress.parties");

      // Every party must be a CommerceParty or Cast throws, and the match on ExternalId ignores
      // case.
      return
      (
        parties
        .Cast<CommerceParty>()
        .FirstOrDefault(p => p.ExternalId.Equals(partyId, StringComparison.OrdinalIgnoreCase)) is CommerceParty party
      ) ? 
      (Address)this.TranslateEntityToAddress(party, new Address(), result) : 
      null; // could not find the party with the partyId
    }

    /// <summary>
    /// Method updates the order entity with cart payments.
    /// </summary>
    /// <param name="result">The visitor order submit result.</param>
    /// <param name="request">The visitor order submit request.</param>
    internal virtual void UpdateOrderWithCartPayment(SubmitVisitorOrderResult result, SubmitVisitorOrderRequest request)
    {
      // Extended order service doesn't return order payments.
      // Here, we are attaching it back to the order object
      // Payments:
      // Some of them are gift cards or loyalty cards, we need to grab by its external id
      // We also need to add back the payment method if it's a gift card or loyalty card, otherwise,
      // we'll end up with a "null payment method"
      // For gift card and loyalty card, we should order them in the front
      Cart cart = request.Cart;
      // Gift card and loyalty card payments go ahead of the payments returned on the order, so the
      // final order is gift card, loyalty card, then the rest.
      Order order = result.Order;
      var paymentInfos = new List<PaymentInfo>();

      // find a gift card
      // there should be only 1 gift card
      // the payment info is missing from precommit order response
      var giftCardPaymentInfo = cart.Payment.OfType<GiftCardPaymentInfo>();
      if (giftCardPaymentInfo.Any())
      {
        // Only the first gift card payment is kept; any further ones on the cart are not attached
        // to the order.
        GiftCardPaymentInfo giftCardPayment = giftCardPaymentInfo.FirstOrDefault();
        // The cart's payment object itself is changed, so the cart also sees the new ExternalId.
        giftCardPayment.ExternalId = giftCardPayment.PaymentMethodID; // expecting that the PaymentMethodID is used as ExternalId
        paymentInfos.Add(giftCardPayment);
      }

      // find a loyalty card payment
      // we can only have one loyalty card
      var loyaltyCardPaymentInfo = cart.Payment.OfType<LoyaltyCardPaymentInfo>();
      if (loyaltyCardPaymentInfo.Any())
      {
        // As with gift cards, only the first loyalty card payment is carried over.
        LoyaltyCardPaymentInfo loyaltyCardPayment = loyaltyCardPaymentInfo.FirstOrDefault();

        paymentInfos.Add(loyaltyCardPayment);
      }

      List<PaymentInfo> orderPayments = order.Payment.OfType<PaymentInfo>().ToList();
      if (orderPayments.Any())
      {
        paymentInfos.AddRange(orderPayments);
      }

      // Replaces the order's payment list; the order keeps no payment that is missing from
      // paymentInfos.
      order.Payment = paymentInfos.AsReadOnly();
    }
  }
}
