namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Defines the DynamicsTranslateProcessor class.
    /// </summary>
    public class DynamicsTranslateProcessor : DynamicsPipelineProcessor
    {
        /// <summary>
        /// The currency pattern.
        /// </summary>
        protected const string CurrencyPattern = @"(\p{Sc}\s?)?(\d+\.?((?<=\.)\d+)?)(?(1)|\s?\p{Sc})?";

        /// <summary>
        /// The currency replacement.
        /// </summary>
        protected const string CurrencyReplacement = "$2";

        /// <summary>
        /// Removes the currency symbol.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The value with the currency removed.</returns>
        protected virtual string RemoveCurrencySymbol(string input)
        {
            // The pattern keeps only group 2, the number; the conditional strips a trailing symbol
            // only when no leading symbol matched, so "$ 12.50" and "12.50 €" both become "12.50".
            var regex = new Regex(CurrencyPattern);
            string result = regex.Replace(input, CurrencyReplacement);
            return result;
        }
    }
}
