using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a result to translate a Dynamics object into an StoreAvailability object.
    /// </summary>
    public class TranslateStoreAvailabilityToEntityResult : TranslateDynamicsToEntityResult<StoreAvailability>
    {
    }
}
