/*
 * Result type for translating a StoreAvailability entity into a Dynamics object.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateEntityToStoreAvailabilityResult : TranslateEntityToDynamicsResult
    {
    }
}
