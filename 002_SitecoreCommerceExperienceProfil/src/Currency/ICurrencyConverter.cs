/*
 * Declares a contract for converting a decimal amount between two named currencies.
 */
using System;

namespace Sitecore.Commerce.ExperienceProfile.Currency
{
    public interface ICurrencyConverter
    {
        decimal Convert(decimal amount, string amountCurrency, string requiredCurrency);
    }
}
