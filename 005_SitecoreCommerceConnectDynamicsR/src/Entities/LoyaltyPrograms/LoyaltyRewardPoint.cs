namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms
{
  using System;

  /// <summary>
  /// Reward point that also holds the back office's id, stored under the key "RewardPointId".
  /// </summary>
  [Serializable]
  public class LoyaltyRewardPoint : Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyRewardPoint
  {
    /// <summary>
    /// Gets or sets the reward point id of the loyalty reward point.
    /// </summary>
    public string RewardPointId
    {
      get
      {
        return this.GetPropertyValue("RewardPointId") as string;
      }

      set
      {
        this.SetPropertyValue("RewardPointId", value);
      }
    }

    public LoyaltyRewardPoint()
    {
    }
  }
}
