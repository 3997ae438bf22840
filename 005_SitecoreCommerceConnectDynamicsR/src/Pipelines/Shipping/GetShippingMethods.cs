/*
 * Fetches the shipping methods a cart can use from a retail checkout service channel and writes
 * them into the pipeline result. Process picks one of three service calls: general options when
 * there is no party, order-level options for an address, or per-line options when each item ships
 * individually. Each returned delivery option is then turned into a ShippingMethod by
 * TranslateShippingMethod, which marks email and store-pickup methods. An ArgumentException is
 * turned into a failed result with a system message instead of being thrown.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Shipping
{
  using CheckoutService;
  using Services.Shipping;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Sitecore.Diagnostics;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Entities.Shipping;
  using Sitecore.Commerce.Services.Shipping;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

  public class GetShippingMethods : DynamicsPipelineServiceProcessor<IExtendedCheckoutServiceChannel>
  {
    public GetShippingMethods(IEntityFactory entityFactory)
    {
      // The constructor rejects a null factory, but the public setter can still replace it later.
      Assert.ArgumentNotNull(entityFactory, "entityFactory");

      EntityFactory = entityFactory;
    }

    public IEntityFactory EntityFactory { get; set; }

    /// <summary>Process the pipeline.</summary>
    /// <param name="args">
    /// The args.
    /// </param>
    public override void Process(Sitecore.Commerce.Pipelines.ServicePipelineArgs args)
    {
      GetDeliveryMethodsRequest request;
      GetShippingMethodsResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.ArgumentNotNull(request.ShippingOption, "request.ShippingOption");

        // Without a party there is no address, and a null address selects the address-free service
        // call below.
        dynamic address = request.Party == null
          ? null
          : this.TranslateEntityToAddress(request.Party as CommerceParty, new Address(), result);

        // All four conditions must hold for per-line mode. For example, a DeliverItemsIndividually
        // option with no party still falls back to the general call.
        dynamic deliverItemsIndividually = address != null
                                           && request.Lines != null
                                           && request.Lines.Any()
                                           && request.ShippingOption.ShippingOptionType == ShippingOptionType.DeliverItemsIndividually;

        using (var client = this.GetClient())
        {
          ExtendedDeliveryOptionsResponse response;
          if (address == null)
          {
            response = client.GetDeliveryOptionsInfoExtended();
          }
          else
          {
            // Validate required key values.
            Assert.IsNotNull(request.Cart, "request.Cart");

            // These are direct casts, so a cart of another type throws InvalidCastException, which
            // the ArgumentException handler does not catch.
            var cartId = ((MappedEntity)request.Cart).ExternalId;
            var customerId = this.GetCustomerAccountNumber(((CartBase)request.Cart).UserId);

            if (!deliverItemsIndividually)
            {
              response = client.GetOrderDeliveryOptionsForShippingExtended(cartId, customerId, address);
            }
            else
            {
              Assert.IsNotNull(request.Lines, "request.Lines");

              // Every cart line is sent with the same shipping address.
              var items = request.Lines.Select(line => new SelectedLineShippingInfo()
              {
                LineId = line.ExternalCartLineId,
                ShipToAddress = address
              }).ToArray();

              response = client.GetLineDeliveryOptionsForShippingExtended(cartId, customerId, items);
            }
          }

          // Shipping methods are filled in only when the error handler reports success.
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          // if something went awry then bail out.
          if (result.Success)
          {
            string emailMethodCode = response.EmailDeliveryModeCode;
            string storeMethodCode = response.PickupDeliveryModeCode;

            // Only one result shape is set: ShippingMethods for order-level calls, or
            // ShippingMethodsPerItem for per-line calls.
            if (!deliverItemsIndividually)
            {
              result.ShippingMethods = response.DeliveryOptions
                .Select(d => this.TranslateShippingMethod(d, emailMethodCode, storeMethodCode))
                .ToList()
                .AsReadOnly();
            }
            else
            {
              var shippingMethodsPerItem = new List<ShippingMethodPerItem>();

              foreach (LineDeliveryOption lineOption in response.LineDeliveryOptions)
              {
                var shippingItem = new ShippingMethodPerItem();
                shippingItem.LineId = lineOption.LineId;
                shippingItem.ShippingMethods = lineOption.DeliveryOptions
                  .Select(d => this.TranslateShippingMethod(d, emailMethodCode, storeMethodCode))
                  .ToList()
                  .AsReadOnly();

                shippingMethodsPerItem.Add(shippingItem);
              }

              result.ShippingMethodsPerItem = shippingMethodsPerItem.AsReadOnly();
            }
          }
        }
      }
      catch (ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      // This runs after a successful call or a caught ArgumentException; any other exception skips
      // it.
      base.Process(args);
    }

    /// <summary>
    /// Builds the method through the entity factory. The delivery code comparisons ignore case, so
    /// an Id of "email" matches a code of "EMAIL". If both codes equal the Id, both flags are set.
    /// </summary>
    protected virtual ShippingMethod TranslateShippingMethod(DeliveryOption deliveryOption, string emailDeliveryCode, string storeDeliveryCode)
    {
      var shippingMethod = EntityFactory.Create<ShippingMethod>("ShippingMethod");

      shippingMethod.ExternalId = deliveryOption.Id;
      shippingMethod.Description = deliveryOption.Description;

      if (shippingMethod.ExternalId.Equals(emailDeliveryCode, StringComparison.OrdinalIgnoreCase))
      {
        shippingMethod.SetPropertyValue("IsEmailShippingMethod", true);
      }

      if (shippingMethod.ExternalId.Equals(storeDeliveryCode, StringComparison.OrdinalIgnoreCase))
      {
        shippingMethod.SetPropertyValue("IsShipToStoreShippingMethod", true);
      }

      return shippingMethod;
    }
  }
}
