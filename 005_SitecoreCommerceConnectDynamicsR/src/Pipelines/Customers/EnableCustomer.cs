namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines;
  using Sitecore.Commerce.Pipelines;

  /// <summary>
  /// Defines a processor for enabling customers.
  /// </summary>
  /// <seealso cref="Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.DynamicsPipelineProcessor" />
  public class EnableCustomer : DynamicsPipelineProcessor
  {
    /// <summary>
    /// Processes the specified arguments.
    /// </summary>
    /// <param name="args">The arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      // Don't do anything since the user is part of the customer object
    }
  }
}
