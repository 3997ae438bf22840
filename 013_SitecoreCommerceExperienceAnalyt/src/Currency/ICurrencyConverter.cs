namespace Sitecore.Commerce.ExperienceAnalytics.Currency
{
  #region Using Directives

  using System;

  #endregion

  /// <summary>
  /// Represents ICurrencyConverter interface;
  /// </summary>
  public interface ICurrencyConverter
  {
    /// <summary>
    /// Converts the currencies.
    /// </summary>
    /// <param name="transactionDate">The transaction date.</param>
    /// <param name="amount">The total.</param>
    /// <param name="amountCurrency">The total currency code.</param>
    /// <param name="requiredCurrency">The new currency code.</param>
    /// <returns>The amount with converted amount</returns>
    decimal Convert(DateTime transactionDate, decimal amount, string amountCurrency, string requiredCurrency);
  }
}
