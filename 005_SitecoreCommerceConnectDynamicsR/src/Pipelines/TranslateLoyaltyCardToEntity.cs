/*
 * Request and result pair for translating Dynamics data into a LoyaltyCard entity. The result's
 * generic base fixes the output type.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms;

    public class TranslateLoyaltyCardToEntityRequest : TranslateDynamicsToEntityRequest
    {
        #region Constructors

        public TranslateLoyaltyCardToEntityRequest()
        {
        }

        #endregion Constructors
    }

    public class TranslateLoyaltyCardToEntityResult : TranslateDynamicsToEntityResult<LoyaltyCard>
    {
    }
}
