using System;
using System.Globalization;
using System.Linq;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Commerce.ExperienceProfile.Currency;
using Sitecore.Cintel.Reporting;
using Sitecore.Cintel.Reporting.Processors;
using Sitecore.Commerce.OutcomeData;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// A base processor for evaluating if license is valid.
    /// </summary>
    public class ConnectClientReportProcessorBase : ReportProcessorBase
    {
        /// <summary>
        /// Process the report
        /// </summary>
        /// <param name="args">Arguments required to process the report</param>
        public override void Process(ReportProcessorArgs args)
        {
            // Validate currently does nothing, so this override adds no check before processing.
            LicenseCheck.Validate();
        }

        /// <summary>
        /// Formats the amount to string for currency display.
        /// </summary>
        /// <param name="amount">The currency amount.</param>
        /// <param name="currencyCode">The currency code.</param>
        /// <returns>The formatted amount string.</returns>
        protected virtual string FormatToCurrencyColumn(decimal amount, string currencyCode)
        {
            // Builds "amount|code", e.g. 12.5 and "EUR" give "12.5|EUR";
            // AddConnectFormattedCurrency splits on the pipe, so both sides must keep this shape
            // and invariant culture.
            return string.Concat(amount.ToString(CultureInfo.InvariantCulture), "|", currencyCode);
        }

        /// <summary>
        /// Formats a total to string for currency display using the total's currency code.
        /// </summary>
        /// <param name="total">The order total.</param>
        /// <param name="currencyCode">The currency code.</param>
        /// <returns>The formatted total string.</returns>
        protected virtual string FormatTotalCurrencyColumn(Total total, string currencyCode)
        {
            if (total != null)
            {
                // Uses the total's own code even when empty; currencyCode is not used as a
                // fallback here.
                return FormatToCurrencyColumn(total.Amount, total.CurrencyCode);
            }

            // A null total gives an empty string, which GetColumnStringValue turns into the
            // no-data text.
            return string.Empty;
        }

        /// <summary>
        /// Formats a total to string using the reporting currency setting.
        /// </summary>
        /// <param name="total">The total.</param>
        /// <param name="currentCurrencyCode">The current currency code of the total.</param>
        /// <returns>The formatted string.</returns>
        protected virtual string FormatTotalToReportingCurrency(Total total, string currentCurrencyCode)
        {
            string targetCurrencyCode = CommerceReportContext.Current.ReportingCurrency;
            ICurrencyConverter currencyConverter = CurrencyConverterFactory.Current;
            string formattedArg;
            if (total != null)
            {
                // The caller's code is used only when the total carries no code of its own.
                string fromCurrencyCode = string.IsNullOrWhiteSpace(total.CurrencyCode) ? currentCurrencyCode : total.CurrencyCode;
                // Converts to the configured reporting currency, so every total in a report shares
                // one code.
                decimal reportingCurrency = currencyConverter.Convert(total.Amount, fromCurrencyCode, targetCurrencyCode);

                formattedArg = FormatToCurrencyColumn(reportingCurrency, targetCurrencyCode);

                return formattedArg;
            }

            return string.Empty;
        }

        /// <summary>
        /// Formats a price to string using the reporting currency setting.
        /// </summary>
        /// <param name="price">The price.</param>
        /// <param name="currentCurrencyCode">The current currency code of the price.</param>
        /// <returns>The formatted string.</returns>
        protected virtual string FormatPriceToReportingCurrency(Price price, string currentCurrencyCode)
        {
            string targetCurrencyCode = CommerceReportContext.Current.ReportingCurrency;
            ICurrencyConverter currencyConverter = CurrencyConverterFactory.Current;
            string formattedArg;
            if (price != null)
            {
                // As for totals: the price's own code wins, the passed code is a fallback.
                string fromCurrencyCode = string.IsNullOrWhiteSpace(price.CurrencyCode) ? currentCurrencyCode : price.CurrencyCode;

                decimal reportingCurrency = currencyConverter.Convert(price.Amount, fromCurrencyCode, targetCurrencyCode);
                
                formattedArg = FormatToCurrencyColumn(reportingCurrency, targetCurrencyCode);

                return formattedArg;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets a column string value using the reporting data, returns a default until (and if) the data has been found.
        /// </summary>
        /// <param name="value">The current value from the report.</param>
        /// <returns>The value.</returns>
        protected virtual string GetColumnStringValue(string value)
        {
            // Whitespace counts as missing, so blank formatted columns show the no-data text.
            if (string.IsNullOrWhiteSpace(value))
            {
                return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.NoCurrencyData);
            }

            return value;
        }

        /// <summary>
        /// Gets the product name from the line of the outcome's order or cart that has the product id.
        /// </summary>
        /// <param name="outcomeData">The outcome data.</param>
        /// <param name="productId">The product id.</param>
        /// <returns>The product name, or the no-data text.</returns>
        protected virtual string GetProductName(BaseOutcomeData outcomeData, string productId)
        {
            var submittedOrder = outcomeData as SubmittedOrderOutcomeData;
            var abandonedCart = outcomeData as AbandonedCartOutcomeData;
            Cart cart = submittedOrder != null ? submittedOrder.Order : abandonedCart?.Cart;
            var line = cart?.Lines.FirstOrDefault(l => l.Product != null && string.Equals(l.Product.ProductId, productId, StringComparison.OrdinalIgnoreCase));
            return GetColumnStringValue(line?.Product.ProductName);
        }

        /// <summary>
        /// Gets the product name when only the product id is known.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <returns>The no-data text, as no data at hand holds the name.</returns>
        protected virtual string GetProductName(string productId)
        {
            return GetColumnStringValue(null);
        }

        /// <summary>
        /// Gets the product name of a product page visit.
        /// </summary>
        /// <param name="analyticsData">The visit data.</param>
        /// <returns>The product name, or the no-data text.</returns>
        protected virtual string GetProductName(VisitedProductDetailsPageAnalyticsData analyticsData)
        {
            return GetColumnStringValue(analyticsData.ProductName);
        }

        /// <summary>
        /// Gets the product name of a cart line.
        /// </summary>
        /// <param name="cartLine">The cart line.</param>
        /// <returns>The product name, or the no-data text.</returns>
        protected virtual string GetProductName(CartLine cartLine)
        {
            return GetColumnStringValue(cartLine.Product?.ProductName);
        }

        /// <summary>
        /// Gets the product name of a cart line event entry, from the entry or the cart line it holds.
        /// </summary>
        /// <param name="cartLineData">The cart line event entry.</param>
        /// <returns>The product name, or the no-data text.</returns>
        protected virtual string GetProductName(CartLineAnalyticsData cartLineData)
        {
            return GetColumnStringValue(cartLineData.ProductName ?? cartLineData.CartLine?.Product?.ProductName);
        }
    }
}
