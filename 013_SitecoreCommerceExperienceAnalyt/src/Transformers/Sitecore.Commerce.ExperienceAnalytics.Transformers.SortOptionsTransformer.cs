/*
 * Turns a name_direction key into "name (direction text)". The ascending and descending text is
 * read from the core database in the requested language. An unknown direction, or empty text,
 * leaves only the name, and a key with no usable direction part is returned unchanged.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using System;
  using System.Globalization;
  using System.Linq;
  using Sitecore.Commerce.Entities.Catalog;
  using Sitecore.Data;
  using Sitecore.Globalization;
  using Sitecore.ExperienceAnalytics.Aggregation.Data.Model;

  public class SortOptionsTransformer : ConnectTransformerBase
  {
    public override string Transform(string key, Language language)
    {
      // The last part is the direction and the parts before it form the name, so a sort key that
      // itself contains an underscore is kept whole.
      var keys = key.Split('_');
      // A key without any underscore has no direction part and is returned as it is.
      if (keys.Count() > 1)
      {
        var name = string.Join("_", keys.Take(keys.Length - 1));
        var sortDirectionValue = keys[keys.Length - 1];
        // A trailing underscore, as in "Price_", leaves a blank direction, and the original key is
        // returned.
        if (!string.IsNullOrWhiteSpace(sortDirectionValue))
        {
          // A direction part that is not numeric makes Convert.ToInt32 throw a FormatException.
          var sortDirection = Convert.ToInt32(sortDirectionValue, CultureInfo.InvariantCulture);
          var sortDirectionResource = string.Empty;

          // A direction that is neither value, as in "Price_7", leaves the resource empty, so only
          // "Price" is returned.
          if ((SortDirection)sortDirection == SortDirection.Ascending)
          {
            sortDirectionResource = Database.GetDatabase("core").GetItem(Constants.TextIds.Ascending, language)["Text"];
          }
          else if ((SortDirection)sortDirection == SortDirection.Descending)
          {
            sortDirectionResource = Database.GetDatabase("core").GetItem(Constants.TextIds.Descending, language)["Text"];
          }

          // Empty Text on the core item also falls back to the bare name.
          if (!string.IsNullOrWhiteSpace(sortDirectionResource))
          {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, sortDirectionResource);
          }
          
          return name;
        }
      }

      return key;
    }
  }
}
