/*
 * Process has an empty body, so running this cart-deletion processor leaves the pipeline arguments
 * unchanged.
 */
using Sitecore.Commerce.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    public class DeleteCart : DynamicsPipelineProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
        }
    }
}
