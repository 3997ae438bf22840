/*
 * Maps a commerce customer onto a dynamic Dynamics customer object: the base translation runs
 * first, then the entity's external id becomes the destination's account number.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  using Sitecore.Commerce.Entities.Customers;

  public class TranslateCustomerEntityToCustomer : TranslateEntityToDynamics<TranslateCustomerEntityToCustomerRequest, TranslateCustomerEntityToCustomerResult, CommerceCustomer>
  {
    protected override void Translate(CommerceCustomer source, dynamic destination, TranslateCustomerEntityToCustomerResult result)
    {
      base.Translate(source, (object)destination, result);
      destination.AccountNumber = source.ExternalId;
    }
  }
}
