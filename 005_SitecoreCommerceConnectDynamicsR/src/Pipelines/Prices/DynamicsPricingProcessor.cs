namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Prices
{
  using PricingService;

  /// <summary>
  /// Defines a base pricing processor.
  /// </summary>
  public class DynamicsPricingProcessor : DynamicsPipelineServiceProcessor<IExtendedPricingServiceChannel>
  {
  }
}
