using System.Globalization;
using Sitecore.Globalization;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// Simple types extensions.
    /// </summary>
    public static class SimpleTypesExtensions
    {
        /// <summary>
        /// Formats decimal value to string representing price in the Language associated to the current Context.
        /// </summary>
        /// <param name="currency">
        /// The currency amount. 
        /// </param>
        /// <param name="currencyCode">
        /// The currency code.
        /// </param>
        /// <returns>
        /// Formatted string representing a price (i.e. "$125.49").
        /// </returns>
        public static string ToCurrency(this decimal? currency, string currencyCode)
        {
            // Null is formatted as zero, not as empty text.
            if (currency.HasValue)
            {
                return ToCurrency(currency.Value, currencyCode);
            }

            return ToCurrency(decimal.Zero, currencyCode);
        }

        /// <summary>
        /// Formats decimal value to string representing price in the Language associated to the current Context.
        /// </summary>
        /// <param name="currency">The currency amount.</param>
        /// <param name="currencyCode">The currency code.</param>
        /// <returns>Formatted string representing a price (i.e. "$125.49").</returns>
        public static string ToCurrency(this decimal currency, string currencyCode)
        {
            // Cloned because the culture's NumberFormat may be read-only and is shared by other
            // callers.
            var numberFormat =
                (NumberFormatInfo)Sitecore.Context.Language.CultureInfo.NumberFormat.Clone();
            // The ISO code replaces the symbol, so "USD" prints where the culture would print "$".
            numberFormat.CurrencySymbol = currencyCode;
            // Pattern 2 puts the symbol before the number with a space, e.g. "USD 125.49".
            numberFormat.CurrencyPositivePattern = 2;
            return currency.ToString("C", numberFormat);
        }
    }
}
