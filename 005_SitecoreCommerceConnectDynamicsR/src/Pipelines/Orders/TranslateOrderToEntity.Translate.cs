/*
 * Maps a dynamically typed retail order onto a CommerceOrder by filling its totals, identifiers,
 * parties, shipping, adjustments, lines and payments in one pass. Address and line data are
 * translated by running the "translate.addressToEntity" and "translate.orderItemToEntity"
 * pipelines. Lines are numbered from 1, and those numbers serve as the line IDs of shipping infos
 * and as party IDs for per-line addresses. Order-level shipping address and delivery mode take
 * precedence, and per-line ones are used only when the order-level value is missing.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Commerce.Entities.LoyaltyPrograms;
  using Sitecore.Commerce.Entities.Orders;
  using Sitecore.Commerce.Entities.Prices;
  using Convert = System.Convert;

  /// <summary>
  /// The translate order to entity.
  /// </summary>
  public partial class TranslateOrderToEntity : TranslateDynamicsToEntity<TranslateOrderToEntityRequest, TranslateOrderToEntityResult, CommerceOrder>
  {
    /// <summary>
    /// Translates the source to destination.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="source">The source.</param>
    /// <param name="destination">The destination.</param>
    protected override void Translate(TranslateOrderToEntityRequest request, object source, CommerceOrder destination)
    {
      // The base translation runs first, so every field assigned below overrides anything it set.
      base.Translate(request, source, destination);
      // Members of the source are bound at run time, so a source without one of the members read
      // below throws at that access.
      dynamic dynamicsOrder = source;

      var total = this.EntityFactory.Create<CommerceTotal>("Total");
      // Each amount string goes through RemoveCurrencySymbol and is parsed with the invariant
      // culture, so "." is the decimal separator. A null or empty string yields 0 rather than an
      // error.
      total.Amount = !string.IsNullOrEmpty(dynamicsOrder.TotalAmountWithCurrency) ? Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsOrder.TotalAmountWithCurrency), CultureInfo.InvariantCulture) : 0M;
      total.Subtotal = !string.IsNullOrEmpty(dynamicsOrder.SubtotalWithCurrency) ? Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsOrder.SubtotalWithCurrency), CultureInfo.InvariantCulture) : 0M;
      total.ShippingTotal = !string.IsNullOrEmpty(dynamicsOrder.ChargeAmountWithCurrency) ? Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsOrder.ChargeAmountWithCurrency), CultureInfo.InvariantCulture) : 0M;
      total.OrderLevelDiscountAmount = !string.IsNullOrEmpty(dynamicsOrder.DiscountAmountWithCurrency) ? Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsOrder.DiscountAmountWithCurrency), CultureInfo.InvariantCulture) : 0M;
      total.Description = string.Empty;
      // The currency code comes from DefaultCurrency and not from the order.
      total.CurrencyCode = this.DefaultCurrency;

      var tax = this.EntityFactory.Create<TaxTotal>("TaxTotal");
      tax.Amount = !string.IsNullOrEmpty(dynamicsOrder.TaxAmountWithCurrency) ? Convert.ToDecimal(this.RemoveCurrencySymbol(dynamicsOrder.TaxAmountWithCurrency), CultureInfo.InvariantCulture) : 0M;
      tax.Description = string.Empty;
      total.TaxTotal = tax;

      destination.Total = total;
      destination.Created = Convert.ToDateTime(dynamicsOrder.OrderPlacedDate, CultureInfo.InvariantCulture);
      destination.ExternalId = dynamicsOrder.Id;
      // ConfirmationId feeds both TrackingNumber and OrderID.
      destination.TrackingNumber = dynamicsOrder.ConfirmationId;
      destination.OrderID = dynamicsOrder.ConfirmationId;
      destination.Status = dynamicsOrder.Status;
      // A null Items array counts as zero lines.
      destination.LineItemCount = dynamicsOrder.Items == null ? 0 : dynamicsOrder.Items.Length;
      destination.CurrencyCode = this.DefaultCurrency;

      var parties = new List<Sitecore.Commerce.Entities.Party>();
      // An order-level address counts only when it has a non-empty City. The same test at the
      // per-line address step decides whether per-line addresses are used instead.
      if (dynamicsOrder.ShippingAddress != null && !string.IsNullOrEmpty(dynamicsOrder.ShippingAddress.City))
      {
        var translateAddressToEntityRequest = new TranslateAddressToEntityRequest { TranslateSource = dynamicsOrder.ShippingAddress };

        var translateAddressToEntityResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", translateAddressToEntityRequest);

        parties.Add(translateAddressToEntityResult.TranslatedEntity);

        // The buyer party reuses the translated address's Name and PartyId, which the shipping
        // info below then references.
        destination.BuyerCustomerParty = new CartParty { Name = translateAddressToEntityResult.TranslatedEntity.Name, PartyID = translateAddressToEntityResult.TranslatedEntity.PartyId };
      }
      
      var shipping = new List<Sitecore.Commerce.Entities.Carts.ShippingInfo>();
      // An order-level delivery mode yields a single shipping info covering every line.
      if (!string.IsNullOrEmpty(dynamicsOrder.DeliveryModeId))
      {
        var lineIDs = new List<string>();
        int lineID = 0;
        // The IDs are "1".."n" in item order, matching the LineNumber given to each translated
        // line below. For example, three items give "1", "2", "3".
        foreach (var item in dynamicsOrder.Items)
        {
          lineID++;
          lineIDs.Add(lineID.ToString(CultureInfo.InvariantCulture));
        }

        var shippingInfo = this.EntityFactory.Create<CommerceShippingInfo>("ShippingInfo");
        shippingInfo.ShippingMethodName = dynamicsOrder.DeliveryModeDescription;
        shippingInfo.ShippingMethodID = dynamicsOrder.DeliveryModeId;
        shippingInfo.ExternalId = dynamicsOrder.DeliveryModeId;
        shippingInfo.LineIDs = lineIDs.AsReadOnly();

        // Create a shipping info per party
        shippingInfo.PartyID = destination.BuyerCustomerParty == null ? string.Empty : destination.BuyerCustomerParty.PartyID;
        shipping.Add(shippingInfo);
      }

      var adjustments = new List<CartAdjustment>();

      // Create cart adjustments for discounts in the destination entity
      if (dynamicsOrder.DiscountCodes != null && dynamicsOrder.DiscountCodes.Length > 0)
      {
        // Each discount code becomes a non-charge adjustment whose description is the code itself.
        // No amount is set on it.
        foreach (var item in dynamicsOrder.DiscountCodes)
        {
          var discount = this.EntityFactory.Create<CartAdjustment>("CartAdjustment");
          discount.IsCharge = false;
          discount.Description = item;
          adjustments.Add(discount);
        }
      }

      // Create charge line 
      if (total.ShippingTotal > 0)
      {
        // A positive shipping total is also exposed as a charge adjustment, so shipping appears
        // twice: in the total and in the adjustments.
        var chargesAdjustment = this.EntityFactory.Create<CartAdjustment>("CartAdjustment");
        chargesAdjustment.IsCharge = true;
        chargesAdjustment.Description = "Shipping";
        chargesAdjustment.Amount = total.ShippingTotal;
        adjustments.Add(chargesAdjustment);
      }

      var lines = new List<CommerceCartLine>();

      if (dynamicsOrder.Items != null)
      {
        // Pre-incrementing makes line numbers 1-based, in step with the order-level line IDs
        // above.
        int lineNumber = 0;
        foreach (var item in dynamicsOrder.Items)
        {
          var translateCartLineEntityRequest = new TranslateOrderItemToEntityRequest() { TranslateSource = item };
          
          var translateCartLineEntityResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateOrderItemToEntityRequest, TranslateOrderItemToEntityResult>("translate.orderItemToEntity", translateCartLineEntityRequest);

          var translatedItem = translateCartLineEntityResult.TranslatedEntity;
          translatedItem.LineNumber = (uint)(++lineNumber);

          // Add cart line to list
          lines.Add(translatedItem);

          // When the order-level address was unusable, each line's own address becomes a party
          // whose PartyId and ExternalId are the line number.
          if (item.ShippingAddress != null && (dynamicsOrder.ShippingAddress == null || string.IsNullOrEmpty(dynamicsOrder.ShippingAddress.City)))
          {
            // The "as" cast yields null if the property holds a non-Party value.
            var propertyShippingAddress = translatedItem.Properties["ShippingAddress"] as Party;
            propertyShippingAddress.PartyId = translatedItem.LineNumber.ToString(CultureInfo.InvariantCulture);
            propertyShippingAddress.ExternalId = translatedItem.LineNumber.ToString(CultureInfo.InvariantCulture);
            parties.Add(propertyShippingAddress);
          }

                  // Create a shipping info per line delivery mode
        if (!string.IsNullOrEmpty(item.DeliveryModeId) && string.IsNullOrEmpty(dynamicsOrder.DeliveryModeId))
        {
          // Create a shipping info
          var shippingInfo = this.EntityFactory.Create<CommerceShippingInfo>("ShippingInfo");
          // This branch runs only when the order has no delivery mode, so it never duplicates the
          // order-level shipping info. Its PartyID is the line number, linking it to the per-line
          // party added above.
          shippingInfo.ExternalId = item.DeliveryModeId;
          shippingInfo.ShippingMethodID = item.DeliveryModeId;
          shippingInfo.PartyID = translatedItem.LineNumber.ToString(CultureInfo.InvariantCulture);
          shippingInfo.LineIDs = new List<string> { translatedItem.LineNumber.ToString(CultureInfo.InvariantCulture) }.AsReadOnly();
          shipping.Add(shippingInfo);
        }

          // add line offers as cart adjustments so that cart-level discounts are displayed on the storefront
          string offerNames = translatedItem.GetPropertyValue("OfferNames") as string;
          // The amount comes from the line's LineItemDiscountAmount. The direct cast to
          // CommerceTotal throws if the line's Total is another type.
          if (!string.IsNullOrEmpty(offerNames))
          {
            var adjustment = this.EntityFactory.Create<CartAdjustment>("CartAdjustment");
            adjustment.IsCharge = false;
            adjustment.Description = offerNames;
            adjustment.Amount = ((CommerceTotal)translatedItem.Total).LineItemDiscountAmount;
            // LineNumber ties this adjustment to its line, unlike the order-level discount and
            // shipping adjustments.
            adjustment.LineNumber = translatedItem.LineNumber;
            adjustments.Add(adjustment);
          }
        }
      }

      // Lines are exposed as the CartLine base type in a read-only list.
      destination.Lines = lines.Cast<CartLine>().ToList().AsReadOnly();
      destination.Shipping = shipping.AsReadOnly();
      // ToList copies the parties before wrapping them as read-only.
      destination.Parties = parties.ToList().AsReadOnly();
      destination.Adjustments = adjustments.AsReadOnly();

      var payments = new List<Sitecore.Commerce.Entities.Carts.PaymentInfo>();

      // Create a payment method for the Discount partyID
      if (dynamicsOrder.DiscountCodes != null && dynamicsOrder.DiscountCodes.Length > 0)
      {
        // Discount codes also appear as a payment under the fixed party ID "Discount", with the
        // codes themselves as its LineIDs.
        var discountPayment = this.EntityFactory.Create<Sitecore.Commerce.Entities.Carts.PaymentInfo>("PaymentInfo");
        discountPayment.PartyID = "Discount";
        discountPayment.PaymentProviderID = dynamicsOrder.Discount;
        discountPayment.LineIDs = dynamicsOrder.DiscountCodes;
        payments.Add(discountPayment);
      }

      // Create a payment method for loyalty if they paid with loyalty points
      if (!string.IsNullOrEmpty(dynamicsOrder.LoyaltyCardId))
      {
        // A loyalty card payment is added whenever the order carries a card ID. No amount is set
        // on it.
        var loyaltyPayment = this.EntityFactory.Create<LoyaltyCardPaymentInfo>("LoyaltyCardPaymentInfo");
        loyaltyPayment.PartyID = "LoyaltyCard";
        loyaltyPayment.PaymentMethodID = dynamicsOrder.LoyaltyCardId;
        payments.Add(loyaltyPayment);
      }

      // Payments are assigned last, after lines, shipping, parties and adjustments.
      destination.Payment = payments.AsReadOnly();
    }
  }
}
