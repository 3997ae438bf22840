/*
 * Fetches a shopper's loyalty cards from the loyalty service and stores them on the pipeline
 * result. The request decides the lookup: when it names a card, only that card is looked up, and
 * otherwise every card of the user is requested. Service errors are copied to the result and
 * decide the success flag. Argument exceptions become system messages, and the next processor is
 * called afterwards.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
    using System;
    using System.Linq;
    using LoyaltyService;
    using Sitecore.Commerce.Entities.LoyaltyPrograms;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Services.LoyaltyPrograms;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines a pipeline processor that gets the loyalty cards.
    /// </summary>
    public class GetLoyaltyCards : DynamicsPipelineServiceProcessor<IExtendedLoyaltyServiceChannel>
    {
        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetLoyaltyCardsRequest request;
            GetLoyaltyCardsResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);


            try
            {
                Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");


                using (var client = GetClient())
                {
                    LoyaltyCardsResponse1 response;

                    // A non-empty CardId takes precedence: UserId must still be present, but it is
                    // then not sent to the service.
                    if (!string.IsNullOrEmpty(request.CardId))
                    {
                        response = client.GetLoyaltyCardStatusExtended(request.CardId);
                    }
                    else
                    {
                        response = client.GetAllLoyaltyCardsStatusExtended(request.UserId);
                    }

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        // Cards are translated only when the service reported no errors, each
                        // passed with result to TranslateLoyaltyCardToEntity; ToList runs the
                        // translation before the client is disposed.
                        var loyaltyCards = response.LoyaltyCards.Select(card => this.TranslateLoyaltyCardToEntity(card, result)).ToList();

                        result.LoyaltyCards = loyaltyCards.AsReadOnly();
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Covers ArgumentException and its subclasses such as ArgumentNullException; the
                // failure is recorded instead of rethrown, so the next processor still runs.
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Call the next processor
            base.Process(args);
        }
    }
}
