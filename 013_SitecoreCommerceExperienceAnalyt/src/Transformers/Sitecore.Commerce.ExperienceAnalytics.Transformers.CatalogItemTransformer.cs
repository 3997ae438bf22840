/*
 * Turns an itemId_catalogKey dimension key into "DisplayName (catalogKey)" using the item in the
 * content database for the given language.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using System;
  using System.Globalization;
  using System.Linq;
  using Sitecore.Data;
  using Sitecore.Globalization;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;
  using System.Diagnostics.CodeAnalysis;

  [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ByProduct")]
  public class CatalogItemTransformer : ConnectTransformerBase
  {
    public override string Transform(string key, Language language)
    {
      // Splitting into at most two parts keeps any underscores in the catalog key intact.
      var keys = key.Split(new[] { '_' }, 2);
      if (keys.Count() > 1)
      {
        var itemId = keys[0];
        var catalogItemId = keys[1];
        // A key whose item part is the Missing marker, such as Missing_ABC, becomes "(ABC)". If
        // the item isn't found, the key stays as it is.
        if (!string.IsNullOrWhiteSpace(itemId) && !itemId.Equals(Constants.Keys.Missing))
        {
          var item = Context.ContentDatabase.GetItem(new ID(itemId), language);
          if (item != null)
          {
            key = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", item.DisplayName, catalogItemId);
          }
        }
        else if (!string.IsNullOrWhiteSpace(catalogItemId))
        {
          key = string.Format(CultureInfo.InvariantCulture, "({0})", catalogItemId);
        }
      }

      return key;
    }
  }
}
