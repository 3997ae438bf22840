/*
 * Supplies loyalty profile values for a commerce user from the first loyalty card returned by the
 * commerce.loyaltyPrograms.getLoyaltyCards pipeline, in the form DynamicsProfileProvider's
 * reflective GetProperties call expects.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Profiles
{
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using Commerce.Connect.DynamicsRetail.Pipelines;
  using Commerce.Entities.Customers;
  using Commerce.Services.LoyaltyPrograms;
  using Entities.LoyaltyPrograms;

  public class LoyaltyProvider : IPropertiesProvider
  {
    /// <summary>
    /// Gets the properties of the commerce user.
    /// </summary>
    /// <param name="user">The user.</param>
    /// <returns>Extra properties or null.</returns>
    public Dictionary<string, string> GetProperties(CommerceUser user)
    {
      var values = new Dictionary<string, string>();

      var request = new GetLoyaltyCardsRequest(user.ExternalId, user.Shops[0], null);
      var result = PipelineUtility.RunDynamicsConnectPipeline<GetLoyaltyCardsRequest, GetLoyaltyCardsResult>("commerce.loyaltyPrograms.getLoyaltyCards", request);

      // A failed call, or one with any system messages, gives an empty dictionary.
      if (result == null || !result.Success || result.SystemMessages.Any())
      {
        return values;
      }

      if (result.LoyaltyCards.Any())
      {
        var loyaltyCard = result.LoyaltyCards[0] as LoyaltyCard;

        if (loyaltyCard.LoyaltyPrograms.Any())
        {
          // Only the first program and its first tier are reported.
          var program = loyaltyCard.LoyaltyPrograms[0];

          values.Add("LoyaltyProgram", program.Name);

          if (program.LoyaltyTiers.Any())
          {
            values.Add("LoyaltyTier", program.LoyaltyTiers[0].TierId);
          }
        }

        // LoyaltyPoints sums ActivePoints over all reward points, even when there are no programs;
        // 120.5 and 30 give "150.5", and no points give "0".
        decimal totalPoints = 0;
        foreach (var point in loyaltyCard.RewardPoints)
        {
          totalPoints += point.ActivePoints;
        }

        values.Add("LoyaltyPoints", totalPoints.ToString(CultureInfo.InvariantCulture));
      }

      return values;
    }
  }
}
