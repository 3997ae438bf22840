/*
 * Reads the category hierarchy of the current Dynamics channel and adds it to the Sitecore channel
 * as CommerceCategory records under a root category named "Departments". The root is added first.
 * Each Dynamics category is then mapped with its parent's record ID as parent, or the root when it
 * has none, plus a '|'-separated list of image IDs. ProcessLanguages fills per-language display
 * names and descriptions from the translations and pads each channel language that has none with
 * empty strings.
 */
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Endpoint.DynamicsCrt.Processors
{
  using Microsoft.Dynamics.Commerce.Runtime;
  using Microsoft.Dynamics.Commerce.Runtime.DataModel;
  using Sitecore.Commerce.Endpoint.DynamicsCrt.Endpoints;
  using Sitecore.Commerce.Routing.Models;
  using Sitecore.Commerce.Routing.Providers.LanvaRa;
  using System;
  using System.Globalization;
  using System.Linq;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Processors;

  public class ExtractCategories : BaseProcessor
  {
    public override void Process(RouteContext routeContext)
    {
      EndpointDynamicsCrt endpoint = routeContext.ResolveFromEndpoint().AsCrt(routeContext);
 
      QueryResultSettings resultSettings = new QueryResultSettings();
      var categories = endpoint.ChannelManager.GetChannelCategoryHierarchy(routeContext.DynamicsContext().Channel.RecordId, resultSettings);
      // The root is added before the loop, and its Id "Departments" is the value given below to
      // categories whose ParentCategory is 0; the returned record is not used here.
      AddDefaultCategory(routeContext, "Departments", "");
      foreach (Category category in categories.Results)
      {
        var result = new CommerceCategory
        {
          Definition = "GeneralCategory",
          Name = category.Name,
          IsSearchable = "0",
          PrimaryParentCategory = category.ParentCategory == 0 ? "Departments" : category.ParentCategory.ToString(CultureInfo.InvariantCulture),
          ExternalSettings = "",
          ExternalId = routeContext.GetDeterministicGuid(category.Name + @"/" + category.RecordId),
          LastModified = DateTime.Now,
          Brand = "",
          Id = category.RecordId.ToString(CultureInfo.InvariantCulture),
          DisplayName = new Localized<string>(),
          Description = new Localized<string>(),
          Images = string.Empty,
        };
        // The thumbnail image
        if (category.Image != null && category.Image.Items != null)
        {
          foreach (var i in category.Image.Items)
          {
            var imageId = GetImageIdFromUrl(i.Url);
            // Each image ID is prepended unless the string already contains it, so images A then B
            // give "A|" then "B|A|", trimmed below to "B|A".
            if (!result.Images.Contains(imageId))
            {
              result.Images = imageId + "|" + result.Images;
            }
          }

          if (!string.IsNullOrEmpty(result.Images) && result.Images.EndsWith("|", StringComparison.OrdinalIgnoreCase))
          {
            result.Images = result.Images.TrimEnd('|');
          }
        }
        
        ProcessLanguages(routeContext, category, result);

        routeContext.SitecoreContext().SitecoreChannel.Categories.Add(result);
      }
    }

    private void ProcessLanguages(RouteContext routeContext, Category category, CommerceCategory commerceCategory)
    {
      var languages = routeContext.DynamicsContext().GetChannelLanguages();
      var allLanguages = languages.Split(',');
      // Each translation fills both display name and description for its mapped language key.
      foreach (TextValueTranslation translation in category.NameTranslations)
      {
        // '&' is escaped as "&amp;" in both the display name and the description.
        commerceCategory.DisplayName.Add(ExtractChangedProducts.MapLanguageString(translation.Language), translation.Text.Replace("&", "&amp;"));
        commerceCategory.Description.Add(ExtractChangedProducts.MapLanguageString(translation.Language), translation.Text.Replace("&", "&amp;"));
      }

      // GetChannelLanguages yields a comma-separated list, and a language with no display name yet
      // gets empty strings for both fields, so each channel language ends up with an entry.
      foreach (var language in allLanguages)
      {
        if (!commerceCategory.DisplayName.Values.ContainsKey(ExtractChangedProducts.MapLanguageString(language)))
        {
          commerceCategory.DisplayName.Add(ExtractChangedProducts.MapLanguageString(language), "");
          commerceCategory.Description.Add(ExtractChangedProducts.MapLanguageString(language), "");
        }
      }
    }

    private CommerceCategory AddDefaultCategory(RouteContext routeContext, string name, string parentId)
    {
      // The default language goes through the same mapping as the translation keys, so the root's
      // entries use the same key format.
      var defaultLanguage = ExtractChangedProducts.MapLanguageString(routeContext.SitecoreContext().SitecoreChannel.DefaultLanguageId);
      var result = new CommerceCategory
      {
        Name = name,
        DisplayName = new Localized<string>(defaultLanguage, name),
        Definition = "GeneralCategory",
        Id = name,
        Brand = "",
        Images = "",
        Description = new Localized<string>(defaultLanguage, name),
        PrimaryParentCategory = "",
        LastModified = DateTime.Now,
        ExternalId = routeContext.GetDeterministicGuid(routeContext.SitecoreContext().SitecoreChannel.OnlineChannelName + "/" + name),
        CategoryDataSource = ""
      };

      routeContext.SitecoreContext().SitecoreChannel.Categories.Add(result);

      return result;
    }
  }
}
