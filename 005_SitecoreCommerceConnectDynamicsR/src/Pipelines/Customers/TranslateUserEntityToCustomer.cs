/*
 * Fills a service customer object from a commerce user after the base translation, setting its
 * properties through dynamic binding.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Entities.Customers;

  public class TranslateUserEntityToCustomer : TranslateEntityToDynamics<TranslateUserEntityToCustomerRequest, TranslateUserEntityToCustomerResult, CommerceUser>
  {
    protected override void Translate(CommerceUser source, object destination, TranslateUserEntityToCustomerResult result)
    {
      base.Translate(source, destination, result);
      dynamic dynamicDestination = destination;
      // ExternalId is copied as a string, unlike the address translation, which parses it to a
      // long.
      dynamicDestination.AccountNumber = source.ExternalId;
      dynamicDestination.Email = source.Email;
      dynamicDestination.FirstName = source.FirstName;
      dynamicDestination.LastName = source.LastName;
      // If the "Phone" property holds a non-string value, the cast yields null.
      dynamicDestination.Phone = source.GetPropertyValue("Phone") as string;
    }
  }
}
