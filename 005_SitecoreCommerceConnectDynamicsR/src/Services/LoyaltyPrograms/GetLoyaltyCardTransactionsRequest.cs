/*
 * A loyalty card transactions request that also carries a reward point id, which must not be null,
 * and a row count.
 */
using Sitecore.Commerce.Entities.LoyaltyPrograms;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    public class GetLoyaltyCardTransactionsRequest : Sitecore.Commerce.Services.LoyaltyPrograms.GetLoyaltyCardTransactionsRequest
    {
        public GetLoyaltyCardTransactionsRequest(LoyaltyCard loyaltyCard, string rewardPointId) : base(loyaltyCard)
        {
            Assert.IsNotNull(rewardPointId, "rewardPointId");

            this.RewardPointId = rewardPointId;
            // The row count defaults to 20 and can be changed through the setter.
            this.RowsCount = 20;
        }

        public string RewardPointId { get; set; }

        public int RowsCount { get; set; }
    }
}
