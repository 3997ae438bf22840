namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    using Sitecore.Commerce.Entities.Customers;
    using Sitecore.Commerce.Services.LoyaltyPrograms;

    /// <summary>
    /// Class LoyaltyCardServiceProvider.
    /// </summary>
    public class LoyaltyCardServiceProvider : LoyaltyProgramServiceProvider
    {
        /// <summary>
        /// Updates the loyalty card Id in the cart.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The result of the request.</returns>
        public virtual UpdateLoyaltyCardIdResult UpdateLoyaltyCardId(UpdateLoyaltyCardIdRequest request)
        {
            // This pipeline name must stay identical to the one in
            // GenericLoyaltyCardServiceProviderExtensions.UpdateLoyaltyCardId. The method is
            // virtual, so a subclass that overrides it is not bypassed by the extension method,
            // which calls RunPipeline directly.
            return this.RunPipeline<UpdateLoyaltyCardIdRequest, UpdateLoyaltyCardIdResult>("commerce.loyaltyPrograms.updateLoyaltyCardIdInCart", request);
        }
    }
}
