/*
 * Builds a key of the form userName_externalId from the commerce user on the analytics data.
 * Either part is replaced by Constants.Keys.Missing when the user is absent or the value is blank.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Models
{
  using System.Globalization;
  using Sitecore.Commerce.AnalyticsData;

  public class UserModel
  {
    public UserModel(UserAnalyticsData data)
    {
      UserAnalyticsData = data;
    }

    public UserAnalyticsData UserAnalyticsData { get; set; }

    public string GetKey() => string.Format(CultureInfo.InvariantCulture, "{0}_{1}", GetUserName(), GetExternalId());

    public string GetExternalId()
    {
      if (UserAnalyticsData.CommerceUser != null && !string.IsNullOrWhiteSpace(UserAnalyticsData.CommerceUser.ExternalId))
      {
        return UserAnalyticsData.CommerceUser.ExternalId;
      }

      return Constants.Keys.Missing;
    }

    public string GetUserName()
    {
      if (UserAnalyticsData.CommerceUser != null && !string.IsNullOrWhiteSpace(UserAnalyticsData.CommerceUser.UserName))
      {
        return UserAnalyticsData.CommerceUser.UserName;
      }

      return Constants.Keys.Missing;
    }
  }
}
