/*
 * Reads Current to get the ICurrencyConverter configured at
 * commerce-experienceprofile/currencyConverter through Sitecore's factory.
 */
using Sitecore.Configuration;

namespace Sitecore.Commerce.ExperienceProfile.Currency
{
  public static class CurrencyConverterFactory
  {
    public static ICurrencyConverter Current
    {
      get
      {
        return (ICurrencyConverter)Factory.CreateObject("commerce-experienceprofile/currencyConverter", true);
      }
    }
  }
}
