/*
 * Fetches the transactions of one loyalty card for a reward point through the loyalty service
 * client and returns them translated, as a read-only list. The card number, reward point id and
 * row count are passed to the service unchanged. Each returned transaction runs through its own
 * translate pipeline, and that pipeline's messages land on the shared result.
 */
using System;
using System.Linq;
using Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.LoyaltyPrograms;
using Sitecore.Diagnostics;
using Sitecore.Commerce.Entities.LoyaltyPrograms;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
  /// <summary>
  /// Defines the GetLoyaltyCardTransactions pipeline processor.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineServiceProcessor&lt;Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService.ILoyaltyServiceChannel&gt;" />
  public class GetLoyaltyCardTransactions : DynamicsPipelineServiceProcessor<ILoyaltyServiceChannel>
  {
    // Methods
    public override void Process(ServicePipelineArgs args)
    {
      // Both imported namespaces define types with these names, so the full names select the
      // Dynamics-specific request and the core result.
      Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms.GetLoyaltyCardTransactionsRequest request;
      Sitecore.Commerce.Services.LoyaltyPrograms.GetLoyaltyCardTransactionsResult result;
      PipelineUtility.ValidateArguments(args, out request, out result);
      try
      {
        Assert.IsNotNull(request.LoyaltyCard, "request.LoyaltyCard");
        Assert.IsNotNullOrEmpty(request.RewardPointId, "request.RewardPointId");

        var loyaltyCard = request.LoyaltyCard;
        using (ILoyaltyServiceChannel client = GetClient())
        {
          // RowsCount is forwarded unchecked. Any limit on it comes from the service.
          LoyaltyCardTransactionsResponse serviceResponse = client.GetLoyaltyCardTransactions(loyaltyCard.CardNumber, request.RewardPointId, request.RowsCount);
          result.Success = PipelineUtility.HandleResponseErrors(serviceResponse.Errors, result);
          // When the service sends a null list, the result's LoyaltyCardTransactions is left as it
          // was, even on success.
          if (result.Success && serviceResponse.LoyaltyCardTransactions != null)
          {
            // Each translation merges its messages into result. One failing transaction can
            // therefore clear Success while the list is still assigned.
            var transactions = serviceResponse.LoyaltyCardTransactions.Select(transaction => this.TranslateLoyaltyCardTransactionToEntity(transaction, result)).ToList();
            result.LoyaltyCardTransactions = transactions.AsReadOnly();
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
