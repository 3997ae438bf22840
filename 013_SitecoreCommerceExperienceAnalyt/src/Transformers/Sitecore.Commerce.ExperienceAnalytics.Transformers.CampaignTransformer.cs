/*
 * Replaces a campaign id key with the display name of that item from the content database. A key
 * that doesn't parse as an ID, or an item that isn't found, is returned unchanged.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using Sitecore.Data;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using Sitecore.Globalization;

  public class CampaignTransformer : ConnectTransformerBase
  {
    public override string Transform(string key, Language language)
    {
      ID result;
      string name = key;
      if (ID.TryParse(key, out result))
      {
        var item = Context.ContentDatabase.GetItem(result);
        if (item != null)
        {
          name = item.DisplayName;
        }
      }

      return name;
    }
  }
}
