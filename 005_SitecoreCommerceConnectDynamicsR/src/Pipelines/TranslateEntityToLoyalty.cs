/*
 * Request and result pair for translating a LoyaltyCard entity toward Dynamics. Both add nothing
 * beyond their base types.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateEntityToLoyaltyCardRequest : TranslateEntityToDynamicsRequest<LoyaltyCard>
    {
    }

    public class TranslateEntityToLoyaltyCardResult : TranslateEntityToDynamicsResult
    {
        public TranslateEntityToLoyaltyCardResult()
        {
        }
    }
}
