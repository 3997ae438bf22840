/*
 * Looks up a gift card by its id through the checkout service client and stores the translated
 * card on the pipeline result. Service errors, a missing or unavailable card, and caught argument
 * errors all end with Success set to false and a message added. Messages from the translator are
 * merged into the same result.
 */
using System;
using Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.GiftCards;
using System.Globalization;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.GiftCards
{
  /// <summary>
  /// Defines the GetGiftCard pipeline processor.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineServiceProcessor&lt;Sitecore.Commerce.Connect.DynamicsRetail.CheckoutService.ICheckoutServiceChannel&gt;" />
  public class GetGiftCard : DynamicsPipelineServiceProcessor<ICheckoutServiceChannel>
  {
    /// <summary>
    /// Processes the specified <see cref="T:Sitecore.Commerce.Pipelines.ServicePipelineArgs" />.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetGiftCardRequest request;
      GetGiftCardResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // An empty id stops the work before any client is opened. Only ArgumentException is caught
        // below, so any other exception leaves the processor.
        Assert.IsNotNullOrEmpty(request.GiftCardId, "request.GiftCardId");

        // GetClient drops the trailing "Channel" from ICheckoutServiceChannel to build the binding
        // name WSHttpBinding_ICheckoutService.
        using (var client = GetClient())
        {
          var serviceResponse = client.GetGiftCardInformation(request.GiftCardId);
          result.Success = PipelineUtility.HandleResponseErrors(serviceResponse.Errors, result);
          // All three checks must pass before the card is translated.
          if (result.Success && serviceResponse.GiftCardInformation != null && serviceResponse.GiftCardInformation.IsInfoAvailable)
          {
            result.GiftCard = this.TranslateGiftCardToEntity(serviceResponse.GiftCardInformation, result);
          }
          else
          {
            // This branch also runs when the service returned errors, so the not-found message is
            // added next to those errors.
            result.Success = false;
            result.SystemMessages.Add(
              PipelineUtility.CreateMessage(string.Format(CultureInfo.InvariantCulture, Translate.Text("Gift card {0} was not found."), new object[]
              {
                request.GiftCardId
              })));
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
  }
}
