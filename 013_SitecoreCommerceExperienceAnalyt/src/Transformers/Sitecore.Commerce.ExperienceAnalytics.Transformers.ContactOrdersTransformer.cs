/*
 * Turns a user id key into "LastName, FirstName" by asking the customer service provider for the
 * user. Blank keys and ids with no user are returned unchanged.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using Sitecore.Commerce.Entities.Customers;
  using Sitecore.Commerce.Services.Customers;
  using Sitecore.Configuration;
  using Sitecore.Globalization;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;

  public class ContactOrdersTransformer : ConnectTransformerBase
  {
    public override string Transform(string key, Language language)
    {
      if (!string.IsNullOrWhiteSpace(key))
      {
        var user = GetUser(key);
        if (user != null)
        {
          key = user.LastName + ", " + user.FirstName;
        }
      }

      return key;
    }

    /// <summary>
    /// The provider is created through the configuration factory on every call. The method is
    /// virtual so the lookup can be replaced.
    /// </summary>
    protected virtual CommerceUser GetUser(string userId)
    {
      var customerServiceProvider = (CustomerServiceProvider)Factory.CreateObject("customerServiceProvider", true);
      return customerServiceProvider.GetUser(new GetUserRequest(userId)).CommerceUser;
    }
  }
}
