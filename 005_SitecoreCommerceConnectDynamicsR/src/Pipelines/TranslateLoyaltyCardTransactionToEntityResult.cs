/*
 * Result type for translating Dynamics data into a LoyaltyCardTransaction entity. Its generic base
 * fixes the output type.
 */
using Sitecore.Commerce.Entities.LoyaltyPrograms;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateLoyaltyCardTransactionToEntityResult : TranslateDynamicsToEntityResult<LoyaltyCardTransaction>
    {
        #region Constructors

        public TranslateLoyaltyCardTransactionToEntityResult()
        {
        }
        #endregion
    }
}
