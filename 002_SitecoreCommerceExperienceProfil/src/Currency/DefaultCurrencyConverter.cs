/*
 * Performs no conversion: the amount comes back unchanged, and both currency codes are ignored.
 */
namespace Sitecore.Commerce.ExperienceProfile.Currency
{
  public class DefaultCurrencyConverter : ICurrencyConverter
  {
    public decimal Convert(decimal amount, string amountCurrency, string requiredCurrency)
    {
      return amount;
    }
  }
}
