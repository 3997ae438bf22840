namespace Sitecore.Commerce.ExperienceProfile.Common.Models
{
  using System;
  using Sitecore.Commerce.Entities.Prices;

  /// <summary>
  /// Lightweight model for pulling amounts from events
  /// </summary>
  public class AmountData
  {
    /// <summary>
    /// class needs a default constructor for JsonConvert
    /// </summary>
    public AmountData() { }
    /// <summary>
    /// Copies the amount and currency out of the total; total must not be null.
    /// </summary>
    public AmountData(Total total, DateTime timeOfEvent)
    {
      Amount = total.Amount;
      CurrencyCode = total.CurrencyCode;
      TimeOfEvent = timeOfEvent;
    }

    public decimal Amount { get; set; }

    public string CurrencyCode { get; set; }

    /// <summary>
    /// Time the amount was recorded, kept alongside it for time-based grouping.
    /// </summary>
    public DateTime TimeOfEvent { get; set; }

  }
}
