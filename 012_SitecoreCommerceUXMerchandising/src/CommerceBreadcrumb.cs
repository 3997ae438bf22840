/*
 * Builds the HTML breadcrumb list for the commerce merchandising pages. Three constructors fill a
 * token list from different inputs: a pipe-separated click path of item IDs with an optional
 * target ID, a single encoded ID shown as plain text, or a new item's template ID plus the
 * referring page's "target" query value. Each constructor first calls LoadTemplates, which reads
 * the labels and per-template link formats from the rendering parameters that BuildToken and
 * BuildPath then use. Render writes a home link and then the tokens in list order. Earlier tokens
 * link back with the click-path prefix up to their position, and the last token links to "#".
 */
#define CODE_ANALYSIS

namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Text;
  using System.Web;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Mvc.Presentation;
  using KnownTemplateIds = Sitecore.Commerce.Connect.CommerceServer.CommerceConstants.KnownTemplateIds;

  public class CommerceBreadcrumb : Sitecore.Web.UI.Controls.Common.UserControls.UserControl
  {
    /// <summary>
    /// Holds the tokens in display order once the constructor finishes, which may mean after a
    /// Reverse. Render and WriteElement rely on that order matching the click-path segments.
    /// </summary>
    private readonly List<BreadcrumbToken> tokens = new List<BreadcrumbToken>();
    /// <summary>
    /// Captured once at construction, so every item lookup in this instance uses the content
    /// database that was current at that moment.
    /// </summary>
    private readonly Database database = Sitecore.Context.ContentDatabase;
    private RenderingParametersResolver rendering;
    private string catalogFormat;
    private string virtualCatalogFormat;
    private string productFormat;
    private string categoryFormat;
    private string dynamicCatalogSetFormat;
    private string staticCatalogSetFormat;
    private string dashboardPage;
    private string siteUrl;
    private string siteDisplayName;
    /// <summary>
    /// WriteElement reads this to rebuild each link's "&amp;p=" prefix. It is set to null when the
    /// trail is rebuilt from the item tree, so those links carry no prefix.
    /// </summary>
    private string clickPath;
    private string rootNodeText;
    private string searchPageText;
    private string newCatalogText;
    private string newCustomCatalogText;
    private string newStaticCatalogGroupText;
    private string newDynamicCatalogGroupText;
    private string newInventoryCatalogText;
    private string newCategoryText;
    private string newProductText;
    private string newVariantText;
    private string newItemText;

    /// <summary>
    /// Tries the click path first: each pipe-separated ID becomes one token in the given order. If
    /// an ID resolves to no item, the loop stops and the path counts as failed. For example, with
    /// "A|B" where B is missing, token A is added and the loop breaks. A target ID then replaces
    /// the trail, but with no target ID the partial token A stays.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads", Justification = "It is not the design intent for target to represent a uri")]
    public CommerceBreadcrumb(string targetId, string clickPath, Rendering modelRendering)
    {
      Assert.IsNotNull(modelRendering, "modelRendering is null");
      this.rendering = new DatasourceBasedParametersResolver(modelRendering);

      // Must run before any BuildToken call, because BuildPath formats links with the strings
      // loaded here.
      this.LoadTemplates();

      this.clickPath = clickPath;

      var pathBuildSuccessful = true;
      // With both inputs blank, no tokens are added and Render writes only the home link.
      if (!string.IsNullOrWhiteSpace(targetId) || !string.IsNullOrWhiteSpace(clickPath))
      {
        if (!string.IsNullOrWhiteSpace(clickPath))
        {
          foreach (var path in clickPath.Split('|'))
          {
            var breadcrumbToken = this.BuildToken(path);
            if (breadcrumbToken == null)
            {
              pathBuildSuccessful = false;
              break;
            }

            this.tokens.Add(breadcrumbToken);
          }
        }

        // The "search" target appends the search label after any click-path tokens and returns
        // early. The target lookup and the fallback below are skipped, even when the path failed.
        if (!string.IsNullOrWhiteSpace(targetId) && targetId.Equals("search", StringComparison.OrdinalIgnoreCase))
        {
          var breadcrumbTokenForSearchPage = new BreadcrumbToken { DisplayName = this.searchPageText };
          this.tokens.Add(breadcrumbTokenForSearchPage);
          return;
        }

        if (string.IsNullOrWhiteSpace(clickPath) || !pathBuildSuccessful)
        {
          if (!string.IsNullOrWhiteSpace(targetId))
          {
            this.tokens.Clear();
            this.clickPath = null;
            var item = this.database.GetItem(ID.Parse(targetId));

            if (item != null)
            {
              // Catalog sets stand alone: they get one token and no ancestors.
              if (item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceDynamicCatalogSetTemplate) || item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceStaticCatalogSetTemplate))
              {
                var token = this.BuildToken(item);
                this.tokens.Add(token);
              }
              else
              {
                // Adds the item and then its ancestors, so the list is leaf-first until the
                // Reverse below.
                this.BuildPathRecursively(item);
              }
            }

            // Turns leaf-first into root-first: product P under category C in catalog K goes from
            // [P, C, K] to [K, C, P].
            this.tokens.Reverse();
          }
        }
      }
    }

    /// <summary>
    /// Does no database lookup. The ID is URL-decoded and then HTML-encoded as the only token, with
    /// no Path, so Render shows it as the last element linking to "#". For example, "a%20b" is
    /// displayed as "a b".
    /// </summary>
    public CommerceBreadcrumb(string itemID, Rendering modelRendering)
    {
      Assert.IsNotNull(modelRendering, "modelRendering is null");
      this.rendering = new DatasourceBasedParametersResolver(modelRendering);

      this.LoadTemplates();

      var decodedItemId = HttpUtility.UrlDecode(itemID);
      var breadcrumbToken = new BreadcrumbToken { DisplayName = HttpUtility.HtmlEncode(decodedItemId) };
      this.tokens.Add(breadcrumbToken);
    }

    /// <summary>
    /// Used for a new item's page: the first token is the "new ..." label chosen by template. For
    /// non-root templates, the referrer's target item and its ancestors are appended after it. The
    /// final Reverse then puts the ancestors first and the new-item label last: a new product under
    /// C in K gives [New, C, K], which becomes [K, C, New].
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads", Justification = "It is not the design intent for target to represent a uri")]
    public CommerceBreadcrumb(Uri referrer, string templateId, Sitecore.Mvc.Presentation.Rendering modelRendering)
    {
      Assert.IsNotNullOrEmpty(templateId, "templateId");
      Assert.IsNotNull(modelRendering, "modelRendering is null");
      this.rendering = new DatasourceBasedParametersResolver(modelRendering);

      this.LoadTemplates();

      string newCommerceItemText;
      var isRootLevelItem = this.IsRootLevelItem(templateId, out newCommerceItemText);
      var newItemToken = new BreadcrumbToken { DisplayName = newCommerceItemText };
      this.tokens.Add(newItemToken);

      if (!isRootLevelItem && referrer != null)
      {
        // The parent item comes from the "target" query parameter of the referring URL, not from
        // the current request.
        var queryString = HttpUtility.ParseQueryString(referrer.Query);
        var targetId = queryString["target"];
        var item = this.database.GetItem(ID.Parse(targetId));

        if (item != null)
        {
          if (item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceDynamicCatalogSetTemplate) || item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceStaticCatalogSetTemplate))
          {
            var token = this.BuildToken(item);
            this.tokens.Add(token);
          }
          else
          {
            this.BuildPathRecursively(item);
          }
        }
      }

      // Also runs for root-level items, where the single token makes it have no effect.
      this.tokens.Reverse();
    }

    public override string Render()
    {
      var result = new StringBuilder();
      result.Append("<ul class='commerce-breadcrumb'>");
      result.Append("<li class='cs-home'><a href='" + this.siteUrl + "'>" + this.rootNodeText + "</a></li>");

      // With no tokens this is -1, so the loop does nothing.
      var lastItemIndex = this.tokens.Count - 1;
      foreach (var item in this.tokens)
      {
        if (this.tokens.IndexOf(item) == lastItemIndex)
        {
          result.Append(this.WriteLastElement(item));
        }
        else
        {
          result.Append(this.WriteElement(item, this.tokens.IndexOf(item)));
        }
      }

      result.Append("</ul>");

      return result.ToString();
    }

    /// <summary>
    /// Appends the click-path segments up to and including this token's position, so the linked
    /// page can rebuild the same trail. For example, clickPath "A|B|C" at index 1 collects "A|B|",
    /// which becomes "&amp;p=A|B". That text is added to item.Path and the whole href is
    /// attribute-encoded. Token positions must line up with click-path segments for this to index
    /// correctly.
    /// </summary>
    private string WriteElement(BreadcrumbToken item, int index)
    {
      var path = string.Empty;
      if (!string.IsNullOrWhiteSpace(this.clickPath))
      {
        var originalPath = this.clickPath.Split('|');
        for (var i = 0; i <= index; i++)
        {
          path = path + originalPath[i] + "|";
        }
      }

      if (!string.IsNullOrWhiteSpace(path))
      {
        // Removes the trailing separator left by the loop above.
        path = "&p=" + path.TrimEnd('|');
      }

      return "<li><a href=\"" + HttpUtility.HtmlAttributeEncode(item.Path + path) + "\">" + item.DisplayName + "</a></li>";
    }

    /// <summary>
    /// The last token is the current page, so it links to "#" rather than to its Path.
    /// </summary>
    private string WriteLastElement(BreadcrumbToken item)
    {
      return "<li><a href=\"#\">" + item.DisplayName + "</a></li>";
    }

    /// <summary>
    /// Every item visited gets a token, including the one where the walk stops. The walk ends at a
    /// catalog or custom catalog, or at an item with no parent.
    /// </summary>
    private void BuildPathRecursively(Item item)
    {
      var token = this.BuildToken(item);
      this.tokens.Add(token);
      if (item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceCatalogTemplate)
           || item.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceVirtualCatalogTemplate) || item.Parent == null)
      {
        return;
      }

      this.BuildPathRecursively(item.Parent);
    }

    /// <summary>
    /// Reads every label and format from the rendering parameters by name. Each link format
    /// receives the item ID as its {0} argument in BuildPath.
    /// </summary>
    private void LoadTemplates()
    {
      this.catalogFormat = this.rendering.GetString("Catalog Page Format");
      this.virtualCatalogFormat = this.rendering.GetString("Custom Catalog Page Format");
      this.categoryFormat = this.rendering.GetString("Category Page Format");
      this.productFormat = this.rendering.GetString("Product Page Format");
      this.dynamicCatalogSetFormat = this.rendering.GetString("Dynamic Catalog Set Page Format");
      this.staticCatalogSetFormat = this.rendering.GetString("Static Catalog Set Page Format");
      this.dashboardPage = this.rendering.GetString("Dashboard Url");
      this.siteUrl = this.rendering.GetString("Site Url");
      this.siteDisplayName = this.rendering.GetString("Site Display Name");
      this.rootNodeText = this.rendering.GetString("Root Node Text");
      this.searchPageText = this.rendering.GetString("Search Page Text");
      this.newCatalogText = this.rendering.GetString("New Catalog Text");
      this.newCustomCatalogText = this.rendering.GetString("New Custom Catalog Text");
      this.newStaticCatalogGroupText = this.rendering.GetString("New Static Catalog Group Text");
      this.newDynamicCatalogGroupText = this.rendering.GetString("New Dynamic Catalog Group Text");
      this.newInventoryCatalogText = this.rendering.GetString("New Inventory Catalog Text");
      this.newCategoryText = this.rendering.GetString("New Category Text");
      this.newProductText = this.rendering.GetString("New Product Text");
      this.newVariantText = this.rendering.GetString("New Variant Text");
      this.newItemText = this.rendering.GetString("New Item Text");
    }

    /// <summary>
    /// Returns null when the ID resolves to no item. The click-path loop uses that null to mark the
    /// whole path as failed.
    /// </summary>
    private BreadcrumbToken BuildToken(string item)
    {
      var sitecoreItem = this.database.GetItem(ID.Parse(item));

      return sitecoreItem != null ? new BreadcrumbToken { DisplayName = HttpUtility.HtmlEncode(sitecoreItem.DisplayName), Path = this.BuildPath(sitecoreItem) } : null;
    }

    /// <summary>
    /// Expects a non-null item, and each caller checks for null before calling.
    /// </summary>
    private BreadcrumbToken BuildToken(Item item)
    {
      return new BreadcrumbToken { DisplayName = HttpUtility.HtmlEncode(item.DisplayName), Path = this.BuildPath(item) };
    }

    /// <summary>
    /// The first matching template wins. The custom catalog is checked before the catalog, so an
    /// item derived from both gets the custom catalog format. An item matching none gets an empty
    /// Path, leaving the href as just the "&amp;p=" part or empty.
    /// </summary>
    private string BuildPath(Item sitecoreItem)
    {
      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceVirtualCatalogTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.virtualCatalogFormat, sitecoreItem.ID);
      }

      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceCatalogTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.catalogFormat, sitecoreItem.ID);
      }

      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceProductTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.productFormat, sitecoreItem.ID);
      }

      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceCategoryTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.categoryFormat, sitecoreItem.ID);
      }

      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceDynamicCatalogSetTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.dynamicCatalogSetFormat, sitecoreItem.ID);
      }

      if (sitecoreItem.IsItemDerivedFromCommerceTemplate(KnownTemplateIds.CommerceStaticCatalogSetTemplate))
      {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, this.staticCatalogSetFormat, sitecoreItem.ID);
      }

      return string.Empty;
    }

    /// <summary>
    /// Chooses the new-item label and reports whether that item starts a path. Catalogs, custom
    /// catalogs, both kind of catalog groups and the template with the literal ID are root-level.
    /// Category, product, variant and any other template are not. The checks run in order and the
    /// first match decides.
    /// </summary>
    private bool IsRootLevelItem(string templateId, out string newCommerceItemText)
    {
      Assert.IsNotNullOrEmpty(templateId, "templateId");

      var dbName = Sitecore.Context.ContentDatabase.Name;
      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceCatalogTemplate))
      {
        newCommerceItemText = this.newCatalogText;
        return true;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceVirtualCatalogTemplate))
      {
        newCommerceItemText = this.newCustomCatalogText;
        return true;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceStaticCatalogSetTemplate))
      {
        newCommerceItemText = this.newStaticCatalogGroupText;
        return true;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceDynamicCatalogSetTemplate))
      {
        newCommerceItemText = this.newDynamicCatalogGroupText;
        return true;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, ID.Parse("{C5E8C469-5580-4755-93C5-F62E11D014A5}")))
      {
        newCommerceItemText = this.newInventoryCatalogText;
        return true;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceCategoryTemplate))
      {
        newCommerceItemText = this.newCategoryText;
        return false;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceProductTemplate))
      {
        newCommerceItemText = this.newProductText;
        return false;
      }

      if (CatalogUtility.IsTemplateDerivedFromCommerceTemplate(ID.Parse(templateId), dbName, KnownTemplateIds.CommerceProductVariantTemplate))
      {
        newCommerceItemText = this.newVariantText;
        return false;
      }

      // Unmatched templates get the generic label and count as non-root, so the referrer's target
      // path is still added.
      newCommerceItemText = this.newItemText;
      return false;
    }
  }
}
