#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using Sitecore.Collections;
    using Sitecore.Commerce.Connect.CommerceServer;
    using Sitecore.Commerce.Connect.CommerceServer.Catalog;
    using Sitecore.Commerce.Connect.CommerceServer.Search;
    using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
    using Sitecore.Commerce.UX.Merchandising.Models;
    using Sitecore.ContentSearch;
    using Sitecore.ContentSearch.Linq;
    using Sitecore.ContentSearch.SearchTypes;
    using Sitecore.Data;
    using Sitecore.Data.Fields;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Layouts;
    using Sitecore.SecurityModel.License;
    using Sitecore.StringExtensions;
    using Sitecore.Web;

    /// <summary>
    /// Serves JSON and plain-text lookups for the merchandising client. Text flags are always the
    /// lowercase strings "true" or "false".
    /// </summary>
    public class CommerceMetadataController : BusinessController
    {
        /// <summary>
        /// The commerce products index
        /// </summary>
        private static string commerceProductsIndex = "commerce_products_master_index";

        /// <summary>
        /// Gets the help items.
        /// </summary>
        /// <returns>The help items</returns>
        public JsonResult GetHelpItems()
        {
            var mapped = Context.Database.SelectItems("/sitecore/client/Applications/MerchandisingManager/Settings/System/HelpConfiguration/*").Select(item => this.CreateResponseItemFromHelpItem(item));

            var response = new QueryResponse(mapped.ToArray(), mapped.Count());

            return this.Json(response);
        }

        /// <summary>
        /// Gets the subcategory templates.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetCategoryTemplates()
        {
            var rawSubCategories = Context.ContentDatabase.SelectItems("/sitecore/templates/Commerce/Catalog Generated/*").ToList();
            // This matches only templates whose base template field holds exactly the category
            // template ID, compared case-insensitively. A field listing several base templates
            // will not match.
            var subCategories = rawSubCategories.Where(t => t.Fields["__Base template"].Value.Equals(CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate.ToString(), StringComparison.OrdinalIgnoreCase));

            return this.PrepareTemplateResult(subCategories);
        }

        /// <summary>
        /// Gets the product templates.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetProductTemplate()
        {
            var rawProductTemplates = Context.ContentDatabase.SelectItems("/sitecore/templates/Commerce/Catalog Generated/*").ToList();
            // Same rule as for categories, using the product template ID.
            var productTemplates = rawProductTemplates.Where(t => t.Fields["__Base template"].Value.Equals(CommerceConstants.KnownTemplateIds.CommerceProductTemplate.ToString(), StringComparison.OrdinalIgnoreCase));

            return this.PrepareTemplateResult(productTemplates);
        }

        /// <summary>
        /// Gets the catalog languages.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetCatalogLanguages()
        {
            string itemId = WebUtil.GetFormValue("id");

            if (string.IsNullOrWhiteSpace(itemId))
            {
                // A missing id gives an empty list rather than an error.
                return this.GetEmptyJsonResponse();
            }

            var item = Context.ContentDatabase.GetItem(itemId);
            if (item == null)
            {
                return this.GetEmptyJsonResponse();
            }

            // Passing true includes versions in every language. Each entry then yields one catalog
            // language.
            var versions = item.Versions.GetVersions(true);

            // The languages are sorted by the localized display name of each culture.
            var mapped = versions.Select(item1 => this.CreateCatalogLanguageResult(item1)).OrderBy(item1 => item1["displayName"]);
            var response = new QueryResponse(mapped.ToArray(), mapped.Count());

            return this.Json(response);
        }

        /// <summary>
        /// Gets the languages by LCIDS.
        /// </summary>
        /// <param name="lcids">The LCID.</param>
        /// <returns>Json result.</returns>
        public JsonResult GetLanguagesByLcids(string[] lcids)
        {
            // A null or empty LCID list gives an empty response.
            if (lcids == null || lcids.Length == 0)
            {
                return this.GetEmptyJsonResponse();
            }

            // LCIDs are compared as invariant decimal strings, for example "1033". Unknown LCIDs
            // are simply dropped.
            var mapped = Language.GetCultures(CultureTypes.SpecificCultures).AsEnumerable().Where(culture => lcids.Contains(culture.LCID.ToString(CultureInfo.InvariantCulture))).OrderBy(culture => culture.DisplayName).Select(culture => this.CreateCultureResult(culture));
            var response = new QueryResponse(mapped.ToArray(), mapped.Count());

            return this.Json(response);
        }

        /// <summary>
        /// Gets the default language.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetDefaultLanguage()
        {
            var language = CommerceUtility.ConvertLanguageToCulture(Request.Cookies["commerceLang"] != null ? Request.Cookies["commerceLang"].Value : Context.Language.Name);
            var culture = Language.GetCultureInfo(language);

            var mapped = new Dictionary<string, object>();
            // Here itemId and language both hold the culture name taken from the commerceLang
            // cookie, or from the context language when that cookie is absent.
            mapped.Add("itemId", language);
            mapped.Add("language", language);
            // The LCID is written as an invariant decimal string, like the itemId of the other
            // language results.
            mapped.Add("culture", Convert.ToString(culture.LCID, CultureInfo.InvariantCulture));
            mapped.Add("displayName", culture.DisplayName);

            var mappedCollection = new object[] { mapped };
            var response = new QueryResponse(mappedCollection, mappedCollection.Length);

            return this.Json(response);
        }

        /// <summary>
        /// Gets the languages.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetLanguages()
        {
            string languageFilter = WebUtil.GetFormValue("searchTerm");

            var cultureEnumerable = Language.GetCultures(CultureTypes.SpecificCultures).AsEnumerable();
            if (!string.IsNullOrWhiteSpace(languageFilter))
            {
                // Both sides are lower-cased in the current culture, so the filter is a
                // case-insensitive substring match on the display name.
                cultureEnumerable = cultureEnumerable.Where(culture => culture.DisplayName.ToLower(CultureInfo.CurrentCulture).Contains(languageFilter.ToLower(CultureInfo.CurrentCulture)));
            }

            // Results are ordered by display name, filtered or not.
            cultureEnumerable = cultureEnumerable.OrderBy(culture => culture.DisplayName);

            var mapped = cultureEnumerable.Select(culture => this.CreateCultureResult(culture));
            var response = new QueryResponse(mapped.ToArray(), mapped.Count());

            return this.Json(response);
        }

        /// <summary>
        /// Gets a list of source catalogs
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetSourceCatalogs()
        {
            return this.GetRelatedCatalogs("Source Catalogs");
        }

        /// <summary>
        /// Gets a list of dependent catalogs
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetDependentCatalogs()
        {
            return this.GetRelatedCatalogs("Dependent Catalogs");
        }

        /// <summary>
        /// Validates the pending add.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult ValidatePendingCategoryAdds()
        {
            string pendingAdds = WebUtil.GetFormValue("pendingAdds");
            string id = WebUtil.GetFormValue("id");
            string categoryName = this.GetPropertyValueFromSitecoreItem(id, "name");
            string catalogName = this.GetPropertyValueFromSitecoreItem(id, "catalogName");

            // create an empty list of failed adds
            var failedAdds = new List<string>();

            // only continue if we get at least one item in the pendingAdds
            if (!string.IsNullOrWhiteSpace(pendingAdds))
            {
                // split all the pending adds
                string[] excludeIds = pendingAdds.Split('|');

                // retrieve all child ids of our selected category from the commerce catalog repository
                IDList childrenIds = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetCategoryChildIDs(catalogName, categoryName, true);

                // check all our excluded categories
                foreach (string excludeId in excludeIds)
                {
                    // check if excluded category is in the child ids
                    if (childrenIds.Contains(new ID(excludeId)))
                    {
                        // add it to the failedAdds
                        failedAdds.Add(excludeId);
                    }
                }
            }

            // create a result object containing a flag to indicate if it succeeded or not and the failed adds
            // expect that result to be used by a widget that shows a message to the user indicating why the submit failed
            var result = new { success = failedAdds.Count == 0, failedAdds = failedAdds };

            return this.Json(result);
        }

        /// <summary>
        /// Returns a flag to determine whether or not to display a preview button
        /// for an item, based on whether standalone is installed and whether the
        /// item has a layout defined.
        /// No preview button is required if there is no layout defined.
        /// </summary>
        /// <returns>Returns string value</returns>
        public ActionResult DisplayPreviewButton()
        {
            // With the standalone module licensed, the preview button is never shown, whatever the
            // item's layout.
            if (License.HasModule("Sitecore.CommerceServer.Standalone"))
            {
                return Content("false");
            }

            string itemId = WebUtil.GetFormValue("itemId");
            Item item = Context.ContentDatabase.GetItem(itemId);
            // The button is shown only when the item has a layout field that parses to a layout
            // definition.
            if (item != null && item[FieldIDs.LayoutField] != null)
            {
                LayoutDefinition itemLayout = LayoutDefinition.Parse(new LayoutField(item.Fields[FieldIDs.LayoutField]).Value);
                if (itemLayout != null)
                {
                    return Content("true");
                }
            }

            return Content("false");
        }

        /// <summary>
        /// Determines whether the product has inventory
        /// </summary>
        /// <returns>Returns string value</returns>
        public ActionResult DoesProductHaveInventory()
        {
            string productId = WebUtil.GetFormValue("id");
            if (string.IsNullOrWhiteSpace(productId))
            {
                return Content("false");
            }

            // Product families, meaning items with a variant template, always report no inventory
            // here. Variants are checked by DoesVariantHaveInventory.
            if (this.HasVariantTemplate(productId))
            {
                return Content("false");
            }

            Item product = this.GetItemFromMasterDatabase(productId);
            if (product == null)
            {
                return Content("false");
            }

            var catalogName = product.Fields["catalogName"].Value;

            var productCatalog = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetCatalog(catalogName);
            if (productCatalog == null)
            {
                return Content("false");
            }

            var virtualInventoryCatalog = InventoryHelper.GetInventoryCatalogForCatalog(catalogName);
            if (virtualInventoryCatalog == null)
            {
                return Content("false");
            }

            // This is "true" only when the product, its catalog and an inventory catalog for that
            // catalog all exist.
            return Content("true");
        }

        /// <summary>
        /// Determines whether the productId is a product family.
        /// </summary>
        /// <returns>
        /// as flag
        /// </returns>
        public ActionResult IsProductFamily()
        {
            string productId = WebUtil.GetFormValue("id");
            if (string.IsNullOrWhiteSpace(productId))
            {
                return Content("false");
            }

            var hasVariantTemplate = this.HasVariantTemplate(productId);
            // The value is lower-cased to match the "true" and "false" strings of the other flags.
            return Content(hasVariantTemplate.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Determines whether the variant has inventory
        /// </summary>
        /// <returns>Returns string value</returns>
        public ActionResult DoesVariantHaveInventory()
        {
            string variantId = WebUtil.GetFormValue("id");
            if (string.IsNullOrWhiteSpace(variantId))
            {
                return Content("false");
            }

            Item variant = Context.ContentDatabase.GetItem(variantId);
            if (variant == null)
            {
                return Content("false");
            }

            // A variant has no catalog name of its own, so the catalog name is read from its
            // parent product.
            var catalogName = variant.Parent.Fields["catalogName"].Value;

            var catalog = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetCatalog(catalogName);
            if (catalog == null)
            {
                return Content("false");
            }

            var virtualInventoryCatalog = InventoryHelper.GetInventoryCatalogForCatalog(catalogName);
            if (virtualInventoryCatalog == null)
            {
                return Content("false");
            }

            // This is "true" only when the catalog and its inventory catalog both exist.
            return Content("true");
        }

        /// <summary>
        /// Determines whether the catalog is a virtual catalog
        /// </summary>
        /// <returns>Returns string value</returns>
        [HttpPost]
        public ActionResult IsVirtualCatalog()
        {
            string itemId = WebUtil.GetFormValue("id");
            if (string.IsNullOrEmpty(itemId))
            {
                return Content("false");
            }

            Item categoryItem = Context.ContentDatabase.GetItem(itemId);
            if (categoryItem == null)
            {
                return Content("false");
            }

            string catalogName = categoryItem.Fields["catalogName"].Value;
            var catalog = CatalogUtility.GetCatalogInformation(catalogName);
            if (catalog != null)
            {
                // The value is lower-cased so the client receives "true" or "false", matching the
                // other flags.
                return Content(catalog.IsVirtualCatalog.ToString().ToLower(CultureInfo.InvariantCulture));
            }

            return Content("false");
        }

        /// <summary>
        /// Creates the variant template.
        /// </summary>
        /// <returns>
        /// Returns the variant template.
        /// </returns>
        public JsonResult GetVariantTemplate()
        {
            string productId = WebUtil.GetFormValue("id");

            Item product = this.GetItemFromMasterDatabase(productId);
            if (product == null)
            {
                // A missing product gives an empty string, the same as a missing variant template.
                return this.Json(string.Empty);
            }

            string templateName = product.Template.FullName;
            // The variant template is found by name: the product template's full name with
            // "Variant" appended. For example, ".../Shirt" gives ".../ShirtVariant".
            TemplateItem variantTemplate = this.GetTemplateFromMasterDatabase("{0}Variant".FormatWith(templateName));
            if (variantTemplate == null)
            {
                return this.Json(string.Empty);
            }

            // The ID is sent in upper case. When no product or variant template exists, an empty
            // string is returned instead.
            return this.Json(variantTemplate.ID.ToString().ToUpper(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the available currencies.
        /// </summary>
        /// <returns>Returns a list of all currencies</returns>
        public JsonResult GetAvailableCurrencies()
        {
            // get all the specific cultures to extract the currencies from
            var allCurrencies = CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(culture =>
            {
                // RegionInfo needs a specific culture name, which is why only specific cultures
                // are enumerated.
                var currency = new RegionInfo(culture.Name);
                return new { Code = currency.ISOCurrencySymbol, DisplayName = string.Format(CultureInfo.InvariantCulture, "{0} {1}", currency.ISOCurrencySymbol, currency.CurrencyNativeName) };
            }).GroupBy(c => c.DisplayName).Select(g => g.First());

            // order the currencies by display name
            allCurrencies = allCurrencies.OrderBy(c => c.DisplayName);

            return this.Json(allCurrencies);
        }

        /// <summary>
        /// Gets eligible Id properties.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetEligibleProductIdProperties()
        {
            var properties = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetPropertiesThatCanBeProductId().Select(p => new { Name = p });

            return this.Json(properties);
        }

        /// <summary>
        /// Gets eligible Id properties.
        /// </summary>
        /// <returns>Json result.</returns>
        public JsonResult GetEligibleVariantIdProperties()
        {
            var properties = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetPropertiesThatCanBeVariantId().Select(p => new { Name = p });

            return this.Json(properties);
        }

        /// <summary>
        /// Gets the related catalogs.
        /// </summary>
        /// <param name="fieldName">
        /// Name of the field.
        /// </param>
        /// <returns>
        /// Returns related catalogs.
        /// </returns>
        protected virtual JsonResult GetRelatedCatalogs(string fieldName)
        {
            // get the catalog id
            string itemId = WebUtil.GetFormValue("id");
            if (string.IsNullOrWhiteSpace(itemId))
            {
                return this.GetEmptyJsonResponse();
            }

            // get the catalog
            var item = Context.ContentDatabase.GetItem(itemId);
            if (item == null)
            {
                return this.GetEmptyJsonResponse();
            }

            // get the fields from the catalog
            var sourceCatalogsField = item.Fields[fieldName].Value;
            // An empty related-catalog field gives the same empty response as a missing item.
            if (string.IsNullOrWhiteSpace(sourceCatalogsField))
            {
                return this.GetEmptyJsonResponse();
            }

            // split the related catalog names
            var sourceCatalogNames = sourceCatalogsField.Split('|');

            // create a list of items
            var sourceCatalogItems = new List<Dictionary<string, string>>();

            // get the fields that we need
            var requestedFields = WebUtil.GetFormValue("fields");
            if (string.IsNullOrWhiteSpace(requestedFields))
            {
                // When no fields are requested, each catalog returns only its item ID and catalog
                // name.
                requestedFields = "itemId|catalogName";
            }

            var fieldList = requestedFields.Split('|');

            // step through each one
            foreach (var sourceCatalogName in sourceCatalogNames)
            {
                var sourceCatalogItem = this.GetCatalogItemByName(sourceCatalogName);
                if (sourceCatalogItem != null)
                {
                    var fields = new Dictionary<string, string>();
                    foreach (var field in fieldList)
                    {
                        // get the itemId
                        if (field.Equals("itemId", StringComparison.OrdinalIgnoreCase))
                        {
                            // itemId is always the Sitecore item ID, never a field value.
                            fields["itemId"] = sourceCatalogItem.ID.ToString();
                        }
                        else
                        {
                            // otherwise get the field
                            var catalogField = sourceCatalogItem.Fields[field];
                            // Requested fields that the catalog item does not have are left out of
                            // its dictionary.
                            if (catalogField != null)
                            {
                                fields[field] = catalogField.Value;
                            }
                        }
                    }

                    // add the default icon
                    fields.Add("$icon", string.Empty);

                    // add the default marker icon
                    var markerItem = Context.ContentDatabase.GetItem("{1011CA46-6D7F-4147-BE0A-F92D85E1ADB6}");
                    var toolsIcon = string.Empty;

                    // Without the marker item, toolsIcon is an empty string.
                    if (markerItem != null)
                    {
                        toolsIcon = markerItem.Fields["ToolsIcon"].Value;
                    }

                    fields.Add("toolsIcon", toolsIcon);

                    // add the catalog item to the list
                    sourceCatalogItems.Add(fields);
                }
            }
            
            IEnumerable<Dictionary<string, string>> catalogItems = sourceCatalogItems.AsEnumerable();

            // sort the items if there is sorting
            var sortProperty = this.GetRequestedSortProperty();
            if (!string.IsNullOrWhiteSpace(sortProperty))
            {
                // The sort property must be a key in every dictionary. That means itemId, $icon,
                // toolsIcon, or a requested field that every catalog item has.
                catalogItems = this.GetRequestedSortDirection() == CommerceConstants.SortDirection.Ascending ? catalogItems.OrderBy(item1 => item1[sortProperty]) : catalogItems.OrderByDescending(item1 => item1[sortProperty]);
            }

            // page the items if there is paging specified
            int pageIndex;
            int pageSize;
            this.GetRequestPagingValues(out pageIndex, out pageSize);
            if (pageSize > 0)
            {
                // Paging is zero-based. For example, pageIndex 2 with pageSize 10 skips 20 items
                // and returns items 21 to 30. A pageSize of 0 or less returns every item.
                catalogItems = catalogItems.Skip(pageSize * pageIndex).Take(pageSize);
            }

            // The total is the number of names in the field, including names with no matching
            // catalog item. It is never the number of items on this page.
            var response = new QueryResponse(catalogItems.ToArray(), sourceCatalogNames.Length);

            return this.Json(response);
        }

        /// <summary>
        /// Creates the response item from help item.
        /// </summary>
        /// <param name="item">The Sitecore item.</param>
        /// <returns>Returns dictionary</returns>
        private Dictionary<string, object> CreateResponseItemFromHelpItem(Item item)
        {
            return new Dictionary<string, object>
            {
                {"Help Topic", item.Fields["Help Topic"].Value},
                {"Linked Item", item.Fields["Linked Item"].Value},
                {"Locale", item.Fields["Locale"].Value},
                {"Base Url", item.Fields["Base Url"].Value}
            };
        }

        /// <summary>
        /// Gets the catalog item by name.
        /// </summary>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <returns>Returns item</returns>
        private Item GetCatalogItemByName(string catalogName)
        {
            // An empty name in the field, such as one left by a trailing '|', fails this
            // assertion.
            Assert.IsNotNullOrEmpty(catalogName, "catalogName");
            CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
            var index = this.GetSearchIndex();
            using (IProviderSearchContext searchContext = index.CreateSearchContext())
            {
                // Only catalogs and virtual catalogs in the context language, with an exactly
                // matching name, are considered. The first hit wins.
                var queryable = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>().Where(item => item.CommerceSearchItemType == "Catalog" || item.CommerceSearchItemType == "VirtualCatalog").Where(item => item.Language == Context.Language.Name).Where(item => item.Name == catalogName);

                if (queryable.Any())
                {
                    return queryable.First().GetItem();
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the requested page properties.
        /// </summary>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="pageSize">Size of the page.</param>
        private void GetRequestPagingValues(out int pageIndex, out int pageSize)
        {
            // A missing or non-numeric pageIndex becomes 0, the first page.
            if (!int.TryParse(WebUtil.GetFormValue("pageIndex"), out pageIndex))
            {
                pageIndex = 0;
            }

            // A missing or non-numeric pageSize becomes 0, which turns paging off.
            if (!int.TryParse(WebUtil.GetFormValue("pageSize"), out pageSize))
            {
                pageSize = 0;
            }
        }

        /// <summary>
        /// Creates the response item from template.
        /// </summary>
        /// <param name="item">The Sitecore item.</param>
        /// <returns>Returns dictionary</returns>
        private Dictionary<string, object> CreateResponseItemFromTemplate(Item item)
        {
            return new Dictionary<string, object>
            {
                {"itemId", item.ID.ToString()},
                {"displayName", item.DisplayName}
            };
        }

        /// <summary>
        /// Prepares the template result.
        /// </summary>
        /// <param name="productTemplates">The product templates.</param>
        /// <returns>Json result.</returns>
        private JsonResult PrepareTemplateResult(IEnumerable<Item> productTemplates)
        {
            var mapped = productTemplates.Select(item => this.CreateResponseItemFromTemplate((item)));
            var response = new QueryResponse(mapped.ToArray(), mapped.Count());

            return this.Json(response);
        }

        /// <summary>
        /// Gets the requested sort direction.
        /// </summary>
        /// <returns>Returns sort direction</returns>
        private CommerceConstants.SortDirection GetRequestedSortDirection()
        {
            var requestedSort = WebUtil.GetFormValue("sorting");

            if (!string.IsNullOrWhiteSpace(requestedSort))
            {
                // get rid of the propertyName at the back
                if (requestedSort.Contains('|'))
                {
                    // Only the part before the first '|' carries the direction.
                    requestedSort = requestedSort.Split('|')[0];
                }

                // The first character of the sort value is the direction. For example,
                // "dcatalogName" is descending, and any other first letter means ascending.
                if (requestedSort.Substring(0, 1).Equals("d", StringComparison.OrdinalIgnoreCase))
                {
                    return CommerceConstants.SortDirection.Descending;
                }
            }

            // Ascending is the default when no sorting value is sent.
            return CommerceConstants.SortDirection.Ascending;
        }

        /// <summary>
        /// Gets the property to sort by.
        /// </summary>
        /// <returns>Returns string value</returns>
        private string GetRequestedSortProperty()
        {
            var requestedSort = WebUtil.GetFormValue("sorting");

            if (!string.IsNullOrWhiteSpace(requestedSort))
            {
                // get rid of the propertyName at the back
                if (requestedSort.Contains('|'))
                {
                    requestedSort = requestedSort.Split('|')[0];
                }

                // The property name is everything after the direction letter. For example,
                // "acatalogName|x" gives "catalogName".
                return requestedSort.Substring(1);
            }

            // Null means the items keep the order of names in the field.
            return null;
        }

        /// <summary>
        /// Creates the catalog language result.
        /// </summary>
        /// <param name="catalogItem">The catalog item.</param>
        /// <returns>Returns result dictionary</returns>
        private Dictionary<string, object> CreateCatalogLanguageResult(Item catalogItem)
        {
            Assert.IsNotNull(catalogItem, "catalogItem");

            var language = CommerceUtility.ConvertLanguageToCulture(catalogItem.Language.Name);

            var itemDict = new Dictionary<string, object>();
            var culture = new CultureInfo(language, true);
            // For catalog languages, itemId carries the LCID as an invariant decimal string rather
            // than an item ID.
            itemDict.Add("itemId", Convert.ToString(culture.LCID, CultureInfo.InvariantCulture));
            itemDict.Add("language", language);
            itemDict.Add("culture", culture.NativeName);
            itemDict.Add("displayName", culture.DisplayName);

            return itemDict;
        }

        /// <summary>
        /// Creates the culture result.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <returns>Returns dictionary</returns>
        private Dictionary<string, object> CreateCultureResult(CultureInfo culture)
        {
            Assert.IsNotNull(culture, "culture");

            return new Dictionary<string, object>
            {
                {"itemId", Convert.ToString(culture.LCID, CultureInfo.InvariantCulture)},
                {"cultureName", culture.EnglishName},
                {"displayName", culture.DisplayName},
                {"nativeName", culture.NativeName},
                {"language", culture.Name},
                {"$icon", string.Empty}
            };
        }

        /// <summary>
        /// Gets the search index.
        /// </summary>
        /// <returns>
        /// Returns ISearchIndex
        /// </returns>
        private ISearchIndex GetSearchIndex()
        {
            // All catalog lookups by name go through this one index.
            return ContentSearchManager.GetIndex(CommerceMetadataController.commerceProductsIndex);
        }

        /// <summary>
        /// Gets an empty Json response
        /// </summary>
        /// <returns>Json result.</returns>
        private JsonResult GetEmptyJsonResponse()
        {
            // An empty QueryResponse is used for every missing-input or missing-item case, so the
            // client always gets the same response shape.
            return this.Json(new QueryResponse());
        }
    }
}
