using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate an CommerceConnect object to a Dynamics object.
    /// </summary>
    public class TranslateEntityToStoreAvailabilityRequest : TranslateEntityToDynamicsRequest<StoreAvailability>
    {
    }
}
