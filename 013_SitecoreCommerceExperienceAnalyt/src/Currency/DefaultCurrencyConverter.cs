/*
 * Implements currency conversion as a pass-through that returns every amount unchanged.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Currency
{
  using System;

  public class DefaultCurrencyConverter : ICurrencyConverter
  {
    public decimal Convert(DateTime transactionDate, decimal amount, string amountCurrency, string requiredCurrency)
    {
      // Date and both currency codes are ignored, so 100 stays 100.
      return amount;
    }
  }
}
