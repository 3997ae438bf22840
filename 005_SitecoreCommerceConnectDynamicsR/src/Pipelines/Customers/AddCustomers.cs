namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    using Commerce.Pipelines;

    /// <summary>
    /// Defines the adding of a commerce user to a DynamicsRetail site.
    /// </summary>
    public class AddCustomers : DynamicsPipelineProcessor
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
