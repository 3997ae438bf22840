namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    /// <summary>
    /// Defines the UpdateLoyaltyCardId result.
    /// </summary>
    public class UpdateLoyaltyCardIdResult : DynamicsResult
    {
    }
}
