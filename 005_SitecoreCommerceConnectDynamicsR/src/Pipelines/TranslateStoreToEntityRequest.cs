namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate the source object into a store.
    /// </summary>
    public class TranslateStoreToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }
}
