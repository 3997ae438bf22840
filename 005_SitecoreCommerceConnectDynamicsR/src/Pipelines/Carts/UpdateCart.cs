namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using Sitecore.Commerce.Pipelines;

    /// <summary>
    /// The update cart pipeline processor.
    /// </summary>
    public class UpdateCart : DynamicsPipelineProcessor
    {
        /// <summary>
        /// Processes the pipeline request.
        /// </summary>
        /// <param name="args">The pipeline argument.</param>
        public override void Process(ServicePipelineArgs args)
        {
        }
    }
}
