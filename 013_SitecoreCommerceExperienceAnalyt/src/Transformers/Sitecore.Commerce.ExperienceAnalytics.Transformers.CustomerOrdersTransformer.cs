/*
 * Turns a customer id key into the customer's name by asking the customer service provider. Blank
 * keys and ids with no customer are returned unchanged.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using Sitecore.Commerce.Entities.Customers;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Configuration;
  using Sitecore.Globalization;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;

  public class CustomerOrdersTransformer : ConnectTransformerBase
  {
    public override string Transform(string key, Language language)
    {
      if (!string.IsNullOrWhiteSpace(key))
      {
        var customer = GetCustomer(key);
        if (customer != null)
        {
          key = customer.Name;
        }
      }

      return key;
    }

    /// <summary>
    /// The provider is created through the configuration factory on every call. The method is
    /// virtual so the lookup can be replaced.
    /// </summary>
    protected virtual CommerceCustomer GetCustomer(string customerId)
    {
      var customerServiceProvider = (CustomerServiceProvider)Factory.CreateObject("customerServiceProvider", true);
      return customerServiceProvider.GetCustomer(new GetCustomerRequest(customerId)).CommerceCustomer;
    }
  }
}
