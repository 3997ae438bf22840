using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a result to translate the source object into a store.
    /// </summary>
    public class TranslateStoreToEntityResult : TranslateDynamicsToEntityResult<Store>
    {
    }
}
