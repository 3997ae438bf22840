/*
 * Sets the loyalty card number on a cart through the extended loyalty service client. On success,
 * it passes the account number to ProfileManager.RemoveFromCache. Cart id, customer id and card
 * number must all be non-empty, and argument errors end as a failed result with a message.
 */
using System;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
  /// <summary>
  /// Defines the UpdateLoyaltyCardIdInCart pipeline processor.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineServiceProcessor&lt;Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.IExtendedLoyaltyServiceChannel&gt;" />
  public class UpdateLoyaltyCardIdInCart : DynamicsPipelineServiceProcessor<IExtendedLoyaltyServiceChannel>
  {
    /// <summary>
    /// Processes the specified <see cref="T:Sitecore.Commerce.Pipelines.ServicePipelineArgs" />.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      UpdateLoyaltyCardIdRequest request;
      UpdateLoyaltyCardIdResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNullOrEmpty(request.CartId, "request.CartId");
        Assert.IsNotNullOrEmpty(request.CustomerId, "request.CustomerId");
        Assert.IsNotNullOrEmpty(request.CardNumber, "request.CardNumber");

        // GetCustomerAccountNumber returns the customer id only when the current Sitecore user is
        // authenticated. For an anonymous visitor, the service receives an empty account number.
        var accountNumber = GetCustomerAccountNumber(request.CustomerId);

        using (var client = GetClient())
        {
          // Only the errors of the response are read. The cart data it returns is not used here.
          var serviceResponse = client.UpdateLoyaltyCardIdExtended(request.CartId, accountNumber, request.CardNumber, ShoppingCartDataLevel.All);
          result.Success = PipelineUtility.HandleResponseErrors(serviceResponse.Errors, result);
        }

        // The cache call happens only after a successful update. It uses the same account number
        // that was sent to the service.
        if (result.Success)
        {
          ProfileManager.RemoveFromCache(accountNumber);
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
