/*
 * A join-loyalty-program request with an extra cart id; programId is optional and is passed to the
 * base as given.
 */
using Sitecore.Commerce.Services.LoyaltyPrograms;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    /// <summary>
    /// Defines data for joining to a Loyalty Program
    /// </summary>
    public class JoinLoyaltyProgramRequest : Sitecore.Commerce.Services.LoyaltyPrograms.JoinLoyaltyProgramRequest
    {
        public JoinLoyaltyProgramRequest(string userId, string shopName, string programId = null)
            : base(userId, shopName, programId)
        {
            // Starts as an empty string rather than null.
            this.CartId = string.Empty;
        }

        public string CartId { get; set; }
    }
}
