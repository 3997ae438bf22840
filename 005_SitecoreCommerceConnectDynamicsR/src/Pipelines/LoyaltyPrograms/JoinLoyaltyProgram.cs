/*
 * Enrols a shopper in a loyalty program by asking the loyalty service to generate a loyalty card
 * id for the shopper's cart and customer account. On success a LoyaltyCard entity is built from
 * the generated id and the request's user and shop, and it is put on the result. The cached entry
 * for the customer account is then dropped. Service errors and argument exceptions mark the result
 * as failed, and the next processor is called afterwards.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
    using System;
    using LoyaltyService;
    using Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms;
    using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.LoyaltyPrograms;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Services.LoyaltyPrograms;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines a pipeline processor that joins a shopper to a loyalty program.
    /// </summary>
    public class JoinLoyaltyProgram : DynamicsPipelineServiceProcessor<IExtendedLoyaltyServiceChannel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="JoinLoyaltyProgram"/> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public JoinLoyaltyProgram(IEntityFactory entityFactory)
        {
            // The factory is required because Process creates the LoyaltyCard through it.
            Assert.ArgumentNotNull(entityFactory, "entityFactory");

            this.EntityFactory = entityFactory;
        }

        /// <summary>
        /// Gets or sets the entity factory.
        /// </summary>
        public IEntityFactory EntityFactory { get; set; }

        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            // The fully qualified names fix which request and result types ValidateArguments fills
            // from args.
            Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms.JoinLoyaltyProgramRequest request;
            Sitecore.Commerce.Services.LoyaltyPrograms.JoinLoyaltyProgramResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.IsNotNullOrEmpty(request.UserId, "request.UserId");

                // The user id is resolved to a customer account number before the client is
                // opened; that number is both sent to the service and used as the cache key below.
                var accountNumber = this.GetCustomerAccountNumber(request.UserId);

                using (var client = GetClient())
                {
                    // Only the returned cart's LoyaltyCardId is read from this response, and only
                    // after its errors have been checked.
                    var response = client.GenerateLoyaltyCardIdExtended(request.CartId, accountNumber, ShoppingCartDataLevel.All);

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        var loyaltyCard = this.EntityFactory.Create<Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyCard>("LoyaltyCard");
                        // The generated id serves as both the external id and the card number
                        // shown for the card.
                        loyaltyCard.ExternalId = response.ShoppingCart.LoyaltyCardId;
                        loyaltyCard.CardNumber = response.ShoppingCart.LoyaltyCardId;
                        loyaltyCard.CustomerId = request.UserId;
                        loyaltyCard.ShopName = request.ShopName;
                        result.LoyaltyCard = loyaltyCard;

                        // Runs only after a successful join, removing the cache entry keyed by
                        // this account number.
                        ProfileManager.RemoveFromCache(accountNumber);
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Call the next processor
            base.Process(args);
        }
    }
}
