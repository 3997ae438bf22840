/*
 * Copies a commerce party's address fields onto a destination address object through dynamic
 * binding, after the base class's own translation of the same pair has run.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
  using System.Globalization;

  public class TranslateEntityToAddress : TranslateEntityToDynamics<TranslateEntityToAddressRequest, TranslateEntityToAddressResult, CommerceParty>
  {
    protected override void Translate(CommerceParty source, object destination, TranslateEntityToAddressResult result)
    {
      base.Translate(source, destination, result);
      // Property names are resolved at run time, so a property missing on the destination type
      // fails only when that assignment executes.
      dynamic dynamicDestination = destination;
      long recordIdLong;
      // A non-numeric or null ExternalId leaves RecordId untouched; with NumberStyles.Any, "1,000"
      // parses to 1000.
      if (long.TryParse(source.ExternalId, NumberStyles.Any, CultureInfo.InvariantCulture, out recordIdLong))
      {
        dynamicDestination.RecordId = recordIdLong;
      }

      dynamicDestination.Email = source.Email;
      dynamicDestination.Street = source.Address1;
      dynamicDestination.City = source.City;
      dynamicDestination.State = source.State;
      dynamicDestination.Country = source.Country;
      dynamicDestination.Phone = source.PhoneNumber;
      dynamicDestination.ZipCode = source.ZipPostalCode;
      dynamicDestination.Name = source.Name;
      dynamicDestination.IsPrimary = source.IsPrimary;
    }
  }
}
