using Sitecore.Commerce.Connect.DynamicsRetail.Services;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate an LoyaltyCardTransaction to loyalty card transactions.
    /// </summary>
    public class TranslateLoyaltyCardTransactionToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }
}
