namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using Sitecore.Commerce.Pipelines;

    /// <summary>
    /// The remove parties from cart.
    /// </summary>
    public class RemovePartiesFromCart : DynamicsPipelineProcessor
    {
        /// <summary>
        /// The process.
        /// </summary>
        /// <param name="args">
        /// The args. 
        /// </param>
        public override void Process(ServicePipelineArgs args)
        {
        }
    }

    /// <summary>
    /// The add parties to cart.
    /// </summary>
    public class AddPartiesToCart : DynamicsPipelineProcessor
    {
        /// <summary>
        /// The process.
        /// </summary>
        /// <param name="args">
        /// The args. 
        /// </param>
        public override void Process(ServicePipelineArgs args)
        {
        }
    }
}
