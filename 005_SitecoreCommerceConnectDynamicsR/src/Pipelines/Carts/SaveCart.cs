namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using Commerce.Pipelines;

    /// <summary>
    /// Defines the saving of a specified cart.
    /// </summary>
    public class SaveCart : DynamicsPipelineProcessor
    {
        /// <summary>
        /// Processes the specified message.
        /// </summary>
        /// <param name="args">The message.</param>
        public override void Process(ServicePipelineArgs args)
        {
        }
    }
}
