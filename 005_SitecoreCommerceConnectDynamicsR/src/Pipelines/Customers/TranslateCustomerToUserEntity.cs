/*
 * Builds a CommerceUser from a dynamic Dynamics customer: GetTranslateDestination gets a new user
 * from the entity factory, the base Translate runs first, then the account number, email, names,
 * shop and phone are copied.
 */
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Entities.Inventory;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
  public class TranslateCustomerToUserEntity : TranslateDynamicsToEntity<TranslateCustomerToUserEntityRequest, TranslateCustomerToUserEntityResult, CommerceUser>
  {
    public TranslateCustomerToUserEntity(Sitecore.Commerce.Entities.IEntityFactory entityFactory) : base(entityFactory)
    {
    }

    protected override void Translate(TranslateCustomerToUserEntityRequest request, dynamic source, CommerceUser destination)
    {
      base.Translate(request, (object)source, destination);
      // Account number maps back to ExternalId, the reverse of the customer-to-Dynamics
      // translation.
      destination.ExternalId = source.AccountNumber;
      destination.UserName = request.UserName;
      destination.Email = source.Email;
      // A null or empty name becomes an empty string, so the user never gets a null first or last
      // name.
      destination.FirstName = string.IsNullOrEmpty(source.FirstName) ? string.Empty : source.FirstName;
      destination.LastName = string.IsNullOrEmpty(source.LastName) ? string.Empty : source.LastName;
      // Shops always holds one entry, the request's shop name, in a read-only list.
      destination.Shops = new System.Collections.Generic.List<string>(new string[] { request.ShopName }).AsReadOnly();
      destination.SetPropertyValue("Phone", source.Phone);
    }

    protected override CommerceUser GetTranslateDestination(TranslateCustomerToUserEntityRequest request)
    {
      return EntityFactory.Create<CommerceUser>("CommerceUser");
    }
  }
}
