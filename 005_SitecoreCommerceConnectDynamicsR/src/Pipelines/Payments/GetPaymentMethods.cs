/*
 * Lists the payment card types offered by the Dynamics retail checkout service as payment methods.
 * Each returned card type becomes a PaymentMethod made by the injected entity factory. The list is
 * set on the result only when the service reports no errors. An ArgumentException marks the result
 * failed.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Payments
{
  using System;
  using System.Collections.Generic;
  using Sitecore.Commerce.Services.Payments;
  using Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Services;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Entities.Payments;
  using Sitecore.Diagnostics;

  public class GetPaymentMethods : DynamicsPipelineServiceProcessor<ICheckoutServiceChannel>
  {
    /// <summary>
    /// A null factory is rejected here because every returned card type is later created through
    /// it.
    /// </summary>
    public GetPaymentMethods(IEntityFactory entityFactory)
    {
      Assert.ArgumentNotNull(entityFactory, "entityFactory");

      this.EntityFactory = entityFactory;
    }

    public IEntityFactory EntityFactory { get; set; }

    public override void Process([NotNull] ServicePipelineArgs args)
    {
      GetPaymentMethodsRequest request;
      GetPaymentMethodsResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        using (var client = this.GetClient())
        {
          var soapResult = client.GetPaymentCardTypes();
          result.Success = PipelineUtility.HandleResponseErrors(soapResult.Errors, result);
          if (result.Success)
          {
            var list = new List<PaymentMethod>();
            // An empty card type list gives an empty list and a result that is still successful.
            foreach (var cardType in soapResult.CardTypes)
            {
              var card = this.EntityFactory.Create<PaymentMethod>("PaymentMethod");
              // The service id maps to ExternalId and the card type name maps to Description; no
              // other PaymentMethod fields are set here.
              card.ExternalId = cardType.Id;
              card.Description = cardType.CardType;

              list.Add(card);
            }

            result.PaymentMethods = list.AsReadOnly();
          }
        }
      }
      catch (ArgumentException exception)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
      }

      base.Process(args);
    }
  }
}
