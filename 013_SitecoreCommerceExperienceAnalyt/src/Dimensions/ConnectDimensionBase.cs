namespace Sitecore.Commerce.ExperienceAnalytics.Dimensions
{
  using System;

  using Sitecore.ExperienceAnalytics.Aggregation.Dimensions;
  using Sitecore.Commerce.ExperienceAnalytics.Currency;

  /// <summary>
  /// Represents <see cref="ConnectDimensionBase"/> class.
  /// </summary>
  public abstract class ConnectDimensionBase : DimensionBase
  {
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectDimensionBase"/> class.
    /// </summary>
    /// <param name="dimensionId">The dimension id.</param>
    protected ConnectDimensionBase(Guid dimensionId) : base(dimensionId)
    {
    }

    /// <summary>
    /// Converts the currencies.
    /// </summary>
    /// <param name="transactionDate">The transaction date.</param>
    /// <param name="amount">The total.</param>
    /// <param name="amountCurrency">The total currency code.</param>
    /// <returns>The amount with converted amount</returns>
    protected decimal ConvertCurrency(DateTime transactionDate, decimal amount, string amountCurrency)
    {
      // The converter and reporting currency are read on every call, so a configuration change
      // applies without a restart. With the default converter the amount comes back unchanged.
      return CurrencyConverterFactory.Current.Convert(transactionDate, amount, amountCurrency, CommerceAnalyticsContext.Current.ReportingCurrency);
    }

    #endregion
  }
}
