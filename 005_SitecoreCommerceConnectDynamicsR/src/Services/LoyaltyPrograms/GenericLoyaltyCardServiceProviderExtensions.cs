namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    /// <summary>
    /// Defines the extension methods of the LoyaltyCardServiceProvider class.
    /// </summary>
    public static class GenericLoyaltyCardServiceProviderExtensions
    {
        #region UpdateLoyaltyCardId
        /// <summary>
        /// Performs the UpdateLoyaltyCardId operation.
        /// </summary>
        /// <typeparam name="TUpdateLoyaltyCardIdRequest">The type of the UpdateLoyaltyCardIdRequest.</typeparam>
        /// <typeparam name="TUpdateLoyaltyCardIdResult">The type of the UpdateLoyaltyCardIdResult.</typeparam>
        /// <param name="loyaltyCardProvider">The card provider.</param>
        /// <param name="request">The request.</param>
        /// <returns>The UpdateLoyaltyCardId result.</returns>
        public static TUpdateLoyaltyCardIdResult UpdateLoyaltyCardId<TUpdateLoyaltyCardIdRequest, TUpdateLoyaltyCardIdResult>(this LoyaltyCardServiceProvider loyaltyCardProvider, TUpdateLoyaltyCardIdRequest request)
            where TUpdateLoyaltyCardIdRequest : UpdateLoyaltyCardIdRequest
            where TUpdateLoyaltyCardIdResult : UpdateLoyaltyCardIdResult, new()
        {
            // The pipeline name must match the one used by
            // LoyaltyCardServiceProvider.UpdateLoyaltyCardId, so both entry points run the same
            // processors. The request type argument is the base UpdateLoyaltyCardIdRequest, not
            // TUpdateLoyaltyCardIdRequest, while the result type is the caller's
            // TUpdateLoyaltyCardIdResult, which needs a parameterless constructor.
            return loyaltyCardProvider.RunPipeline<UpdateLoyaltyCardIdRequest, TUpdateLoyaltyCardIdResult>("commerce.loyaltyPrograms.updateLoyaltyCardIdInCart", request);
        }
        #endregion
    }
}
