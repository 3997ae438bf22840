namespace Sitecore.Commerce.ExperienceAnalytics.Currency
{
  using Sitecore.Configuration;

  /// <summary>
  /// Represents CurrencyConverterFactory class.
  /// </summary>
  public static class CurrencyConverterFactory
  {
    /// <summary>
    /// Gets the currency converter.
    /// </summary>
    /// <value>The currency converter.</value>
    public static ICurrencyConverter Current
    {
      get
      {
        // A new converter is resolved from configuration on each access; the true argument makes
        // creation fail when the node is missing.
        return (ICurrencyConverter)Factory.CreateObject("commerce-experienceAnalytics/currencyConverter", true);
      }
    }
  }
}
