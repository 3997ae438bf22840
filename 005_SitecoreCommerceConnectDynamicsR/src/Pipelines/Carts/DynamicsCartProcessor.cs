namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using ShoppingCartService;

    /// <summary>
    /// The dynamics cart processor.
    /// </summary>
    public class DynamicsCartProcessor : DynamicsPipelineServiceProcessor<IExtendedShoppingCartServiceChannel>
    {
    }
}
