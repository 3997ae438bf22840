namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using Sitecore.Commerce.Pipelines;

    /// <summary>
    /// The unlock cart.
    /// </summary>
    public class UnlockCart : DynamicsPipelineProcessor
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
    /// The lock cart.
    /// </summary>
    public class LockCart : DynamicsPipelineProcessor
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
