/*
 * Serves a merchandising workspace UI with JSON actions. These keep a per-user list of item ids,
 * return grid rows and column definitions for products, categories, variants and relationships,
 * and apply bulk edits. Workspace membership and column choices live in the user profile as
 * semicolon-delimited custom properties under keys from GetWorkspaceContentsUserProfileKey and
 * BuildWorkspaceColumnKey. Row builders read Sitecore items and Commerce catalog entities, using
 * field names that GetWorkspaceColumnFieldNames derives from saved or default columns.
 * SaveWorkspace first validates every edit inside an edit-then-cancel pass, then commits field and
 * variant edits, then applies relationship creates, updates and deletes, and finally refreshes the
 * catalog cache.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using Sitecore.Collections;
    using Sitecore.Commerce.Connect.CommerceServer;
    using Sitecore.Commerce.Connect.CommerceServer.Catalog;
    using Sitecore.Commerce.Connect.CommerceServer.Search;
    using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
    using Sitecore.Commerce.UX.Merchandising.BulkEdit;
    using Sitecore.Commerce.UX.Merchandising.Models;
    using Sitecore.ContentSearch.SearchTypes;
    using Sitecore.Data;
    using Sitecore.Data.Fields;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Security.Accounts;
    using Sitecore.StringExtensions;
    using Sitecore.Web;
    using CommerceServer.Core.Catalog;

    /// <summary>
    /// Merchandising Workspace controller. This controller provides methods to perform create, read, update and delete 
    /// operations on meta data cached client side.
    /// </summary>
    public class WorkspaceController : BusinessController
    {
        /// <summary>
        /// The name column name
        /// </summary>
        private const string NameID = "{00000000-0000-0000-0000-000000000000}";

        /// <summary>
        /// The default product columns.
        /// </summary>
        private const string DefaultProductColumns = "{00000000-0000-0000-0000-000000000000},True;{B5E02AD9-D56F-4C41-A065-A133DB87BDEB},True;{221635A5-DB7E-44BC-976A-8D31DACC6025},True;{9EB95C6A-189D-4A5C-8152-78E1E79E402E},True;{2B935D80-96A1-4D69-A1B1-3B518EA7659E},True;Description,True";

        /// <summary>
        /// The default category columns
        /// </summary>
        private const string DefaultCategoryColumns = "{B5E02AD9-D56F-4C41-A065-A133DB87BDEB},True;{221635A5-DB7E-44BC-976A-8D31DACC6025},True;Description,True";

        /// <summary>
        /// The default variant columns
        /// </summary>
        private const string DefaultVariantColumns = "{00000000-0000-0000-0000-000000000000},True;{B5E02AD9-D56F-4C41-A065-A133DB87BDEB},True;{9B2ABE41-AB16-463B-8845-A3A5D050A016},True";

        /// <summary>
        /// The commerce decimal control type.
        /// </summary>
        private const string CommerceDecimalControlType = "Commerce Decimal Control";

        /// <summary>
        /// Gets all variants for a product.
        /// </summary>
        /// <returns>The variants for a product.</returns>
        [HttpPost]
        public JsonResult GetVariantsForProduct()
        {
            // Returns one grid row per direct child of a product, treating every child as a
            // variant. The product is located through the Commerce search index, so it must be
            // indexed as a "Product" in the requested language. When it is not found, or when it
            // has no children, the response is an empty QueryResponse with a count of 0 rather
            // than an error.
            string requestedLanguage;
            ID productId;
            string productIdString = WebUtil.GetFormValue("id");
            requestedLanguage = GetRequestedLanguageName();
            string workspaceName = WebUtil.GetFormValue("workspaceName");
            string controlFolder = WebUtil.GetFormValue("controlFolder");

            // A blank or missing id returns the empty response before any ID is built from it or
            // any search context is opened.
            if (string.IsNullOrWhiteSpace(productIdString))
            {
                return Json(new QueryResponse(null, 0));
            }

            productId = new ID(productIdString);

            // The using block disposes the search context on every exit path, including the early
            // returns inside it, so all index reads and GetItem calls must stay within the block.
            using (Sitecore.ContentSearch.IProviderSearchContext context = CommerceSearchController.GetSearchIndex().CreateSearchContext())
            {
                // get the item
                var result = context.GetQueryable<CommerceBaseCatalogSearchResultItem>().Where(item => item.CommerceSearchItemType == "Product" && item.Language == requestedLanguage && item.ItemId == productId);

                // check if found
                if (!result.Any())
                {
                    return Json(new QueryResponse(null, 0));
                }

                // Only the first search hit is used. Further hits for the same id and language are
                // ignored.
                Item productItem = result.First().GetItem();
                if (!productItem.HasChildren)
                {
                    // no children in the product. we're done here
                    return Json(new QueryResponse(null, 0));
                }

                // Children are read from the Sitecore item tree, not from the index, so a variant
                // that has not yet been indexed still appears.
                ChildList children = productItem.Children;
                // Columns come from the workspace's "Variant" column set.
                // GetWorkspaceColumnsInternal throws InvalidOperationException when workspaceName
                // or controlFolder is blank, so both form values are effectively required once the
                // product has children.
                List<string> fieldNames = this.GetWorkspaceColumnFieldNames(workspaceName, "Variant", controlFolder);

                // return the result
                var queryResponse = new QueryResponse(children.Select(item => this.BuildResponseItem(item, fieldNames, true)).ToArray(), productItem.Children.Count);
                // Every variant row is built with supportsRequestedLanguage set to true. The total
                // count equals the number of children, because no paging or filtering is applied.
                return Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets all the relationships relative to the current product or category.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the list of relationships.</returns>
        [HttpPost]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public JsonResult GetRelationships()
        {
            // Lists the catalog relationships of a product or category as grid rows. The item is
            // found through the search index, and its Commerce entity is loaded through
            // ICatalogRepository. Relationships to categories and to products are then turned into
            // rows by BuildRelationshipResponseItem and ordered by rank.
            string productIdString = WebUtil.GetFormValue("id");
            string requestedLanguage = GetRequestedLanguageName();
            string workspaceName = WebUtil.GetFormValue("workspaceName");
            string entityType = WebUtil.GetFormValue("entityType");
            string controlFolder = WebUtil.GetFormValue("controlFolder");

            // A blank id returns an empty QueryResponse before any lookup is made.
            if (string.IsNullOrWhiteSpace(productIdString))
            {
                return Json(new QueryResponse(null, 0));
            }

            ID itemId = new ID(productIdString);

            Item sourceItem;
            using (Sitecore.ContentSearch.IProviderSearchContext context = CommerceSearchController.GetSearchIndex().CreateSearchContext())
            {
                // get the item
                var result = context.GetQueryable<CommerceBaseCatalogSearchResultItem>().Where(item => (item.CommerceSearchItemType == "Product" || item.CommerceSearchItemType == "Category") && item.Language == requestedLanguage && item.ItemId == itemId);

                // check if found
                if (!result.Any())
                {
                    return Json(new QueryResponse(null, 0));
                }

                // The Sitecore item is resolved from the first search hit. It also supplies the
                // security settings of every row, through BuildResponseItemSecurity(sourceItem).
                sourceItem = result.First().GetItem();
                ICatalogRepository catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
                CatalogItem categoryOrProduct = null;
                // The Commerce catalog is named by the item's "CatalogName" field. The item's
                // Sitecore name serves as the Commerce category name or product id.
                string catalogName = sourceItem.Fields["CatalogName"].Value;
                string externalProductId = sourceItem.Name;
                // The repository expects a culture name, so the Sitecore language name is
                // converted before the lookup.
                string cultureName = CommerceUtility.ConvertLanguageToCulture(requestedLanguage);

                // Only items derived from the category template are loaded as categories. Every
                // other item found by the query is loaded as a product.
                if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sourceItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    categoryOrProduct = catalogRepository.GetCategory(catalogName, externalProductId, cultureName, true);
                }
                else
                {
                    categoryOrProduct = catalogRepository.GetProduct(catalogName, externalProductId, cultureName, true);
                }

                // The posted entityType selects which saved column set drives the row fields,
                // typically the "Relationship" set with its fixed leading columns.
                List<string> relationshipFieldNames = this.GetWorkspaceColumnFieldNames(workspaceName, entityType, controlFolder);

                // Rows for related categories come first and rows for related products follow.
                // That order matters when ranks are renumbered below.
                List<Dictionary<string, object>> responseItems = categoryOrProduct.RelatedCategoriesQueryReciprocal.CatalogRelationships.Select(r => this.BuildRelationshipResponseItem(r, relationshipFieldNames, requestedLanguage, sourceItem))
               .Concat(categoryOrProduct.RelatedProductsQueryReciprocal.CatalogRelationships.Select(r => this.BuildRelationshipResponseItem(r, relationshipFieldNames, requestedLanguage, sourceItem)))
               .ToList();

                // check for items with 0 rank. if the first one has rank 0, renumber all from 1 to x; otherwise sort by rank
                object rankColumn = null;
                int rankValue = 0;
                // Only the first row's Rank is inspected. If it parses to 0, every row is
                // renumbered 1..n in the current order. For example, ranks 0, 0, 5 become 1, 2, 3.
                // Otherwise RelationshipComparer sorts the rows, so ranks 3, 1 are reordered to 1,
                // 3.
                if (responseItems != null && responseItems.Count > 0 && responseItems.FirstOrDefault().TryGetValue("Rank", out rankColumn) && int.TryParse(rankColumn.ToString(), out rankValue) && rankValue == 0)
                {
                    int newRank = 1;
                    foreach (var item in responseItems)
                    {
                        item["Rank"] = newRank;
                        newRank++;
                    }
                }
                else
                {
                    var rankComparer = new RelationshipComparer();
                    responseItems.Sort(rankComparer);
                }

                // The count is taken after renumbering or sorting. Both leave the number of rows
                // unchanged.
                int responseCount = responseItems.Count();

                var queryResponse = new QueryResponse(responseItems.ToArray(), responseCount);

                return Json(queryResponse);
            }
        }

        /// <summary>
        /// Adds items to the user's workspace.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the workspace items.</returns>
        [HttpPost]
        public JsonResult AddItems()
        {
            // The "items" form value is a '|'-separated list of item ids. Only its length pattern
            // is checked here; the content of each id is checked when it is parsed.
            string itemIdListString = WebUtil.GetFormValue("items");

            // check that there isn't malformed data
            if (!IsDelimitedItemListLengthValid(itemIdListString))
            {
                throw new InvalidOperationException(Translate.Text("The item list is not in a valid format."));
            }

            // After the length check passes, splitting on '|' yields entries of equal length.
            string[] itemIdStrings = itemIdListString.Split('|');
            // Every workspace action uses the same profile key, so AddItems, GetItems,
            // RemoveItems, RemoveAllItems, GetTotalCount and GetWorkspaceLanguages all read and
            // write one shared string per user.
            string workspaceContentUserProfileKey = GetWorkspaceContentsUserProfileKey();

            // get the user profile
            string workspaceContentsString = Context.User.Profile.GetCustomProperty(workspaceContentUserProfileKey);

            // we can't assume anything about this value. we need to go field by field
            HashSet<string> workspaceContentsUniqueIdHash = null;
            // The stored value is split on ';' and blank entries are dropped. The hash is used to
            // skip ids already stored. A null or blank stored value leaves the hash null, which
            // means nothing is stored yet.
            if (!string.IsNullOrWhiteSpace(workspaceContentsString))
            {
                workspaceContentsUniqueIdHash = new HashSet<string>();
                string[] workspaceIdsArray = workspaceContentsString.Split(';');
                foreach (string str in workspaceIdsArray)
                {
                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        workspaceContentsUniqueIdHash.Add(str);
                    }
                }
            }

            // The starting total counts distinct non-blank stored ids, so duplicates in the stored
            // string are counted once.
            int existingWorkspaceContentsCount = workspaceContentsUniqueIdHash == null ? 0 : workspaceContentsUniqueIdHash.Count;

            int addedCount = 0;

            int requestedCount = 0;

            // An id is appended only when it is not already stored and ID.TryParse accepts it.
            // Entries that fail to parse are skipped silently.
            foreach (string idString in itemIdStrings)
            {
                if (workspaceContentsUniqueIdHash == null || !workspaceContentsUniqueIdHash.Contains(idString))
                {
                    ID id;
                    if (ID.TryParse(idString, out id))
                    {
                        // Concatenating onto a null stored string yields just the id and ';' in
                        // C#. For example, a stored "A;" plus "B" becomes "A;B;".
                        workspaceContentsString = workspaceContentsString + idString + ";";
                        addedCount++;
                    }
                }

                // requestedCount counts every entry in the request, including ids already present
                // and ids that failed to parse. The user message therefore reports what was
                // requested, not what was added.
                requestedCount++;
            }

            // The profile is written and saved only when at least one id was appended. A request
            // made up entirely of duplicates leaves the profile untouched.
            if (addedCount > 0)
            {
                Context.User.Profile.SetCustomProperty(workspaceContentUserProfileKey, workspaceContentsString);
                Context.User.Profile.Save();
                // The returned total is the distinct existing count plus the number appended. For
                // example, 3 stored ids plus 2 new ones gives 5.
                existingWorkspaceContentsCount += addedCount;
            }

            string messageToUser = string.Format(CultureInfo.CurrentCulture, Translate.Text("{0} item(s) were added to the workspace."), requestedCount);
            return Json(new { status = "success", message = messageToUser, requestedCount, totalItemCount = existingWorkspaceContentsCount });
        }

        /// <summary>
        /// Gets the total count of workspace items.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the total count.</returns>
        [HttpPost]
        public JsonResult GetTotalCount()
        {
            // Counts the non-blank entries in the shared workspace string without resolving any
            // item. For example, "A;B;" splits into "A", "B" and "" and gives 2. A missing or
            // blank value gives 0.
            string workspaceContentUserProfileKey = this.GetWorkspaceContentsUserProfileKey();

            string workspaceContentsString = Context.User.Profile.GetCustomProperty(workspaceContentUserProfileKey);
            int totalCount = 0;

            if (!string.IsNullOrWhiteSpace(workspaceContentsString))
            {
                totalCount = workspaceContentsString.Split(';').Count(i => !string.IsNullOrWhiteSpace(i));
            }

            return Json(new { totalCount });
        }

        /// <summary>
        /// Gets workspace languages available for viewing product and category catalogs.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing product and category catalog language data.</returns>
        public JsonResult GetWorkspaceLanguages()
        {
            // Collects the cultures of the catalogs that hold workspace items of the requested
            // type. It resolves each stored id and keeps only category or product items. Language
            // names are read from the versions of the first matching item per catalog, and the
            // sorted list is returned as QueryResponse rows.
            string itemType = WebUtil.GetFormValue("itemType");
            string clipboardName = WebUtil.GetFormValue("clipboadName");

            // itemType is required and must be "Product" or "Category", ignoring case. Any other
            // value throws InvalidOperationException.
            if (string.IsNullOrEmpty(itemType))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The form field {0} is required but was not found in the request."), "itemType"));
            }

            if (!itemType.Equals("Product", StringComparison.OrdinalIgnoreCase) && !itemType.Equals("Category", StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("{0} is not a valid value of the variable {1}."), itemType, "itemType"));
            }

            string workspaceContentUserProfileKey = this.GetWorkspaceContentsUserProfileKey();

            // Every split entry, including the empty one after a trailing ';', is passed to
            // GetItem. Entries that resolve to null are skipped.
            string[] workspaceContentsArray = Context.User.Profile.GetCustomProperty(workspaceContentUserProfileKey).Split(';');
            HashSet<string> languageNames = new HashSet<string>();
            // A catalog counts as visited only after a matching item from it has been processed.
            // Items of the wrong type therefore do not stop a later matching item from the same
            // catalog from contributing languages.
            HashSet<string> visitedCatalogs = new HashSet<string>();

            Database database = Context.ContentDatabase;
            foreach (string workspaceItemId in workspaceContentsArray)
            {
                Item workspaceItem = database.GetItem(workspaceItemId);
                if (workspaceItem == null)
                {
                    continue;
                }

                string catalogName = workspaceItem.Fields["CatalogName"].Value;

                // Once a catalog has contributed its languages, later items from it are skipped.
                // The languages therefore come only from the versions of that first item.
                if (visitedCatalogs.Contains(catalogName))
                {
                    continue;
                }

                // The template filters keep only category-derived items for "Category" and
                // product-derived items for "Product".
                if (itemType.Equals("Category", StringComparison.OrdinalIgnoreCase) && !CatalogUtility.IsItemDerivedFromCommerceTemplate(workspaceItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    continue;
                }

                if (itemType.Equals("Product", StringComparison.OrdinalIgnoreCase) && !CatalogUtility.IsItemDerivedFromCommerceTemplate(workspaceItem, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
                {
                    continue;
                }

                visitedCatalogs.Add(catalogName);
                // GetVersions(true) includes versions in all languages. Each language name is
                // converted to a culture name, so the results are culture names rather than
                // Sitecore language names.
                foreach (string catalogLanguageName in workspaceItem.Versions.GetVersions(true).Select(i => CommerceUtility.ConvertLanguageToCulture(i.Language.Name)))
                {
                    if (!languageNames.Contains(catalogLanguageName))
                    {
                        languageNames.Add(catalogLanguageName);
                    }
                }
            }

            // The language names are sorted with the default string comparer and each one is
            // expanded by BuildCatalogLanguageResultItem into a row with its LCID and display
            // names.
            object[] languageList = languageNames.OrderBy(languageName => languageName).Select(l => this.BuildCatalogLanguageResultItem(l)).ToArray();

            var queryResponse = new QueryResponse(languageList, languageList.Length);
            return Json(queryResponse);
        }

        /// <summary>
        /// Builds the item list based on the parameters in the form.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> which contains the list of items.</returns>
        [HttpPost]
        public JsonResult GetItems()
        {
            // Builds grid rows for the workspace items of one type in the requested language.
            // Along the way it removes from the stored list any id whose item no longer exists.
            // itemType and controlFolder are required, and the language must parse.
            string itemType = WebUtil.GetFormValue("itemType");
            string clipboardName = WebUtil.GetFormValue("clipboadName");
            string controlFolder = WebUtil.GetFormValue("controlFolder");
            string requestedLanguage = this.GetRequestedLanguageName();
            Language language = null;

            // An unrecognised language throws InvalidObjectException before any profile or
            // database access.
            if (!Language.TryParse(requestedLanguage, out language))
            {
                string msg = Translate.Text("The language {0} is not recognized.");
                msg = string.Format(CultureInfo.CurrentCulture, msg, new string[] { requestedLanguage });
                throw new InvalidObjectException(msg);
            }

            if (string.IsNullOrEmpty(itemType))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The form field {0} is required but was not found in the request."), "itemType"));
            }

            if (string.IsNullOrEmpty(controlFolder))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The form field {0} is required but was not found in the request."), "controlFolder"));
            }

            // A missing clipboard name falls back to "Default". This value is used as the
            // workspace name when looking up the saved column set.
            if (string.IsNullOrEmpty(clipboardName))
            {
                clipboardName = "Default";
            }

            string workspaceContentUserProfileKey = this.GetWorkspaceContentsUserProfileKey();

            // get the user profile
            string workspaceContentsString = Context.User.Profile.GetCustomProperty(workspaceContentUserProfileKey);
            // Splitting keeps empty entries, such as the one after the trailing ';'. The loop
            // skips them.
            string[] workspaceContentsArray = workspaceContentsString.Split(';');

            // iterate over the ids, and DS the guids... build the detail info
            List<Item> itemList = new List<Item>();
            // The flag at each index records whether itemList at the same index was found in the
            // requested language. The two lists are always appended together so that their indexes
            // line up.
            List<bool> itemIsCurrentLanguageVersionList = new List<bool>();
            Database database = Context.ContentDatabase;

            // store unique ids seen while enumerating. if an id is requested that does not exist, then the workspace
            // is updated to remove the broken reference
            HashSet<string> uniqueWorkspaceIds = new HashSet<string>();

            // flag for dirty data found
            bool foundDirtyData = false;

            // retrieve the ordered list of column field names. this list is reused for every item retrieved for performance
            List<string> fieldNames = this.GetWorkspaceColumnFieldNames(clipboardName, itemType, controlFolder);

            // The column field names were computed once above and are reused for every row.
            foreach (string idString in workspaceContentsArray)
            {
                if (string.IsNullOrWhiteSpace(idString))
                {
                    continue;
                }

                // The item is first requested in the requested language. GetItem returns an item
                // even when it has no version in that language, which is why the version count is
                // checked next.
                Item item = database.GetItem(idString, language);
                if (item != null)
                {
                    bool isExactlyTheRequestedLanguage = true;
                    // When there is no version in the requested language, the item is reloaded in
                    // the context's default language and flagged false, so the client can mark the
                    // row as not available in that language.
                    if (item.Versions.GetVersions().Length == 0)
                    {
                        isExactlyTheRequestedLanguage = false;
                        item = database.GetItem(idString);
                    }

                    // found a unqiue id
                    uniqueWorkspaceIds.Add(idString);
                    // Every id that resolves is kept as valid, whatever its type. A rewrite of the
                    // profile therefore preserves ids of the other entity type.
                    if (itemType.Equals("Category", StringComparison.OrdinalIgnoreCase) && CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                    {
                        itemList.Add(item);
                        itemIsCurrentLanguageVersionList.Add(isExactlyTheRequestedLanguage);
                    }

                    if (itemType.Equals("Product", StringComparison.OrdinalIgnoreCase) && CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
                    {
                        itemList.Add(item);
                        itemIsCurrentLanguageVersionList.Add(isExactlyTheRequestedLanguage);
                    }
                }
                else
                {
                    // Only ids that resolve to no item mark the data dirty. Blank entries do not.
                    foundDirtyData = true;
                }
            }

            // When dirty, the stored string is rebuilt from the resolved ids alone. Duplicates
            // collapse because the ids come from a HashSet. For example, "A;X;B;" with X deleted
            // becomes "A;B;" in set enumeration order.
            if (foundDirtyData)
            {
                // rebuild the personalization string
                workspaceContentsString = string.Empty;

                foreach (string validIdString in uniqueWorkspaceIds)
                {
                    workspaceContentsString = workspaceContentsString + validIdString + ";";
                }

                Context.User.Profile.SetCustomProperty(workspaceContentUserProfileKey, workspaceContentsString);
                Context.User.Profile.Save();
            }

            // Rows follow the order of the stored ids after filtering. Each row is paired with its
            // language flag by index.
            ArrayList children = new ArrayList();
            for (int count = 0; count < itemList.Count; count++)
            {
                Item item = itemList[count];
                object newResponseItem = this.BuildResponseItem(item, fieldNames, itemIsCurrentLanguageVersionList[count]);
                children.Add(newResponseItem);
            }

            object[] items = children.ToArray();
            var queryResponse = new QueryResponse(items, children.Count);

            return Json(queryResponse);
        }

        /// <summary>
        /// Removes items from the current users workspace.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing operation status.</returns>
        public JsonResult RemoveItems()
        {
            // Removes the posted ids from the shared workspace string and reports how many were
            // actually removed and how many distinct ids remain. The "items" value must pass the
            // same length check as AddItems.
            string itemIdListString = WebUtil.GetFormValue("items");

            // check that there isn't malformed data
            if (!IsDelimitedItemListLengthValid(itemIdListString))
            {
                throw new InvalidOperationException(Translate.Text("The item list is not in a valid format."));
            }

            string[] itemIdStrings = itemIdListString.Split('|');
            string workspaceContentUserProfileKey = GetWorkspaceContentsUserProfileKey();

            // get the user profile
            string workspaceContentsString = Context.User.Profile.GetCustomProperty(workspaceContentUserProfileKey);

            // An empty workspace returns success with zero counts and leaves the profile
            // unchanged.
            if (string.IsNullOrWhiteSpace(workspaceContentsString))
            {
                string msg = string.Format(CultureInfo.CurrentCulture, Translate.Text("{0} item(s) were removed from the workspace."), 0);
                return Json(new { status = "success", message = msg, requestedCount = 0, totalItemCount = 0 });
            }

            // we can't assume anything about this value. we need to go field by field
            HashSet<string> workspaceContentsUniqueIdHash = new HashSet<string>();
            // The stored ids are de-duplicated and stripped of blanks before removal, so a
            // rewritten string never contains duplicates or empty entries.
            string[] workspaceIdsArray = workspaceContentsString.Split(';');
            foreach (string str in workspaceIdsArray)
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    workspaceContentsUniqueIdHash.Add(str);
                }
            }

            int removedCount = 0;

            foreach (string idString in itemIdStrings)
            {
                // HashSet.Remove returns true only when the id was present. Ids not in the
                // workspace, and repeats within one request, therefore count at most once.
                if (workspaceContentsUniqueIdHash.Remove(idString))
                {
                    removedCount++;
                }
            }

            // The profile is rewritten and saved only when something was removed. The rewritten
            // string follows set enumeration order and ends with ';'.
            if (removedCount > 0)
            {
                string updatedWorkspaceContent = string.Empty;
                workspaceContentsUniqueIdHash.ToList().ForEach(item => updatedWorkspaceContent = updatedWorkspaceContent + item + ";");
                Context.User.Profile.SetCustomProperty(workspaceContentUserProfileKey, updatedWorkspaceContent);
                Context.User.Profile.Save();
            }

            string messageToUser = string.Format(CultureInfo.CurrentCulture, Translate.Text("{0} item(s) were removed from the workspace."), removedCount);
            // requestedCount reports the number removed, and totalItemCount the distinct ids that
            // remain.
            return Json(new { status = "success", message = messageToUser, requestedCount = removedCount, totalItemCount = workspaceContentsUniqueIdHash.Count });
        }

        /// <summary>
        /// Removes all items from the user's workspace.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the status.</returns>
        public JsonResult RemoveAllItems()
        {
            // Clears the workspace by storing an empty string. Later reads treat a blank value as
            // an empty workspace. Column settings are kept, since they use different keys.
            string workspaceContentUserProfileKey = this.GetWorkspaceContentsUserProfileKey();
            Context.User.Profile.SetCustomProperty(workspaceContentUserProfileKey, string.Empty);
            Context.User.Profile.Save();
            return this.Json("success");
        }

        /// <summary>
        /// Saves the columns that should be apart of the specified workspace.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the status.</returns>
        public JsonResult SaveWorkspaceColumns()
        {
            // Stores the posted columns string unchanged under the key for this workspace and
            // entity type. Readers expect entries of the form "id,True" or "id,False" separated by
            // ';', as in the default column constants. BuildColumnResponseItemForColumnsPicker
            // parses the flag with bool.Parse, so any other form throws when the picker is loaded.
            string workspaceName = WebUtil.GetFormValue("workspaceName");
            string entityType = WebUtil.GetFormValue("entityType");
            string columns = WebUtil.GetFormValue("columns");

            if (string.IsNullOrWhiteSpace(workspaceName))
            {
                throw new InvalidOperationException(Translate.Text("The Workspace name is a required parameter."));
            }

            if (string.IsNullOrWhiteSpace(entityType))
            {
                throw new InvalidOperationException(Translate.Text("The Entity type is a required parameter."));
            }

            // Each pair of workspace and entity type has its own column set. For example,
            // workspace "Default" with entity type "Product" uses its own key.
            string key = this.BuildWorkspaceColumnKey(workspaceName, entityType);
            Context.User.Profile.SetCustomProperty(key, columns);
            Context.User.Profile.Save();

            return this.Json(new { status = "success", message = Translate.Text("Columns saved to workspace.") });
        }

        /// <summary>
        /// Gets the workspace columns for the column picker.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the columns.</returns>
        public JsonResult GetWorkspaceColumnsForPicker()
        {
            string workspaceName = WebUtil.GetFormValue("workspaceName");
            string entityType = WebUtil.GetFormValue("entityType");

            if (string.IsNullOrWhiteSpace(workspaceName))
            {
                throw new InvalidOperationException(Translate.Text("The Workspace name is a required parameter."));
            }

            if (string.IsNullOrWhiteSpace(entityType))
            {
                throw new InvalidOperationException(Translate.Text("The Entity type is a required parameter."));
            }

            // A saved column string takes precedence. The built-in defaults are used only when
            // nothing is saved, or when the saved value is blank.
            string key = this.BuildWorkspaceColumnKey(workspaceName, entityType);
            string workspaceColumns = Context.User.Profile.GetCustomProperty(key);
            string[] columns = new[] { string.Empty };

            if (!string.IsNullOrWhiteSpace(workspaceColumns))
            {
                columns = workspaceColumns.Split(';');
            }
            else
            {
                // The entity type is matched with case-sensitive switch labels. Product, category
                // and variant defaults come from the constant strings.
                switch (entityType)
                {
                    case "Product":
                        columns = DefaultProductColumns.Split(';');
                        break;

                    case "Category":
                        columns = DefaultCategoryColumns.Split(';');
                        break;

                    case "Variant":
                        columns = DefaultVariantColumns.Split(';');
                        break;

                    case "Relationship":
                        // Relationship columns have no default here, so the picker receives an
                        // empty JSON array.
                        columns = null; // default relationship columns are driven off of a config item... not hard coded.
                        break;

                    default:
                        break;
                }
            }

            // Each "id,flag" token becomes a picker entry. Tokens whose field item cannot be
            // resolved produce null and are filtered out. The query is lazy and runs when the JSON
            // result is serialised.
            var options = columns == null ? null : columns.Select(i => this.BuildColumnResponseItemForColumnsPicker(i)).Where(y => y != null);

            if (options == null)
            {
                // An empty list is serialised as an empty JSON array rather than null, so the
                // client always receives an array.
                return Json(new List<object>().AsEnumerable());
            }

            return this.Json(options);
        }

        /// <summary>
        /// Gets the workspace columns.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">The Workspace name is a required parameter.</exception>
        /// <returns>A <see cref="JsonResult"/>.</returns>     
        /// <remarks>The workspace name is a required parameter.</remarks>
        public JsonResult GetWorkspaceColumns()
        {
            string workspaceName = WebUtil.GetFormValue("workspaceName");
            string entityType = WebUtil.GetFormValue("entityType");
            string controlFolder = WebUtil.GetFormValue("controlFolder");

            // GetWorkspaceColumnsInternal throws InvalidOperationException when workspaceName,
            // entityType or controlFolder is blank.
            var columns = this.GetWorkspaceColumnsInternal(workspaceName, entityType, controlFolder);

            // Product and category grids get a fixed link column placed first. Its formatter name
            // is built from the entity type, so "Product" gives
            // "Slick.Sitecore.Editors.ProductLinkFormatter".
            if (entityType == "Product" || entityType == "Category")
            {
                List<object> linkColumn = new List<object>();
                var link = new
                {
                    id = "link-to-item",
                    selectable = true,
                    field = "itemId",
                    focusable = true,
                    width = 50,
                    name = "LinkToItem",
                    resizable = true,
                    sortable = false,
                    defaultSortAsc = true,
                    singleColumnExport = false,
                    maxWidth = 50,
                    toolTip = Translate.Text("View Details"),
                    headerCssClass = "LinkHeader",
                    formatter = "Slick.Sitecore.Editors." + entityType + "LinkFormatter"
                };

                // The link column is added before the other columns so that it is always the
                // leftmost column.
                linkColumn.Add(link);
                linkColumn.AddRange(columns);
                return Json(linkColumn);
            }

            return this.Json(columns);
        }

        /// <summary>
        /// Returns a list of all columns to be visible in the picker.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> with details specified above.</returns>
        public JsonResult AllColumns()
        {
            // Lists every template field that the column picker may offer. The fields come from
            // templates chosen by a configuration item's folders, whitelists and blacklists,
            // followed by a synthetic Name column. When no configId is posted, a fixed
            // configuration item id is used.
            string configId = WebUtil.GetFormValue("configId");

            if (string.IsNullOrWhiteSpace(configId))
            {
                configId = "{995BD98F-B709-439C-AE34-3369F4AD70C6}";
            }

            Sitecore.Data.ID sitecoreId = null;
            // A configId that is not a valid ID throws InvalidOperationException.
            if (!Sitecore.Data.ID.TryParse(configId, out sitecoreId))
            {
                throw new InvalidOperationException(Translate.Text("The Configuration ID is incorrect."));
            }

            // The configuration item is read from Context.Database. The templates and fields it
            // points to are read from Context.ContentDatabase.
            Item field = Context.Database.GetItem(sitecoreId);

            // get the folders from the config item
            MultilistField foldersToInspect = (MultilistField)field.Fields["Folders"];
            // The whitelist and blacklist fields are cast to MultilistField, so their selected
            // items are available as TargetIDs.
            MultilistField templateWhitelist = (MultilistField)field.Fields["Template Whitelist"];
            MultilistField templateBlacklist = (MultilistField)field.Fields["Template Blacklist"];
            MultilistField fieldWhitelist = (MultilistField)field.Fields["Field Whitelist"];
            MultilistField fieldBlackList = (MultilistField)field.Fields["Field Blacklist"];
            MultilistField fieldTypeBlacklist = (MultilistField)field.Fields["Field Type Blacklist"];
            // The template name blacklist is a plain text field holding '|'-separated template
            // names. Only its raw value is passed on.
            var templateNameBlacklist = field.Fields["Template Name Blacklist"];

            // Filtering runs in stages: templates are chosen first, then their fields are
            // filtered, then fields that share a name are merged into column descriptions.
            List<Item> templatesToUse = ExtractTemplates(foldersToInspect, templateWhitelist, templateBlacklist, templateNameBlacklist.Value);

            // walk each template and add fields that should be visible
            HashSet<TemplateFieldItem> fieldsToUse = ExtractFields(fieldWhitelist, fieldBlackList, fieldTypeBlacklist, templatesToUse);

            // build the item source
            List<object> allColumns = PrepareFields(fieldsToUse);

            return Json(new QueryResponse(allColumns.ToArray(), allColumns.Count));
        }

        /// <summary>
        /// Saves the workspace.
        /// </summary>
        /// <returns>A <see cref="JsonResult"/> containing the result of save.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public JsonResult SaveWorkspace(BulkEditUpdateRequest updateRequest)
        {
            // Applies a bulk edit in two passes. ValidateBulkEditRequest applies and checks every
            // edit inside BeginEdit/CancelEdit, so nothing persists. Only when every item passes
            // does the second loop apply field and variant edits. Relationship changes are queued
            // during that loop and applied afterwards, in the order create, update, delete.
            Assert.IsNotNull(updateRequest, "updateRequest");
            Assert.IsNotNull(updateRequest.ItemsToSaveByLanguage, "updateRequest.ItemsToSaveByLanguage");

            BulkEditUpdateResponse response = new BulkEditUpdateResponse() { Status = "success" };

            // A request with no language sets returns success without validating or saving
            // anything.
            if (updateRequest.ItemsToSaveByLanguage.Count == 0)
            {
                return Json(response);
            }

            // One validation error anywhere fails the whole request, and no item is saved. The
            // response already carries every error that validation collected.
            bool success = ValidateBulkEditRequest(updateRequest, response);
            if (!success)
            {
                response.Status = "failure";
                return Json(response);
            }

            // Relationship work is queued so that it runs only after every item's field edits have
            // been committed or cancelled. Each ExpandoObject carries the edit, the culture string
            // used to key messages, and the parsed Sitecore Language.
            List<dynamic> newRelationships = new List<dynamic>();
            List<dynamic> updatedRelationships = new List<dynamic>();
            List<dynamic> deletedRelationships = new List<dynamic>();

            // perform save
            foreach (var saveSet in updateRequest.ItemsToSaveByLanguage)
            {
                var itemList = saveSet.ItemsToUpdate;
                // Save sets are keyed by culture. The culture is converted to a language name
                // before Language.TryParse and before the item lookup.
                var commerceServerLanguage = CommerceUtility.ConvertCultureToLanguage(saveSet.Language);

                if (itemList != null)
                {
                    foreach (var itemToSave in itemList)
                    {
                        ID itemId;
                        // A malformed id marks the response as failed and skips the item, but the
                        // loop continues with the remaining items.
                        if (!ID.TryParse(itemToSave.ItemId, out itemId))
                        {
                            response.Status = "failure";
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), Translate.Text("The item did not specify an id or the id was specified in an incorrect format."));
                            continue;
                        }

                        Language language;
                        // An unrecognised language throws. Items already processed earlier in the
                        // loop have been committed or cancelled by then.
                        if (!Language.TryParse(commerceServerLanguage, out language))
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The language {0} is not recognized."), commerceServerLanguage));
                        }

                        // The item is fetched again in the save set's language, because the
                        // validation pass cancelled its own edits.
                        Item sitecoreItem = Context.ContentDatabase.GetItem(itemId, language);
                        if (sitecoreItem == null)
                        {
                            response.Status = "failure";
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), Translate.Text("The item was not updated because it could not be found. It may have been deleted."));
                            continue;
                        }

                        // The item stays in editing mode until the EndEdit or CancelEdit at the
                        // end of this iteration.
                        sitecoreItem.Editing.BeginEdit();

                        // save out all fields on item
                        bool saveItem = EditItemForBulkEdit(response, itemToSave, itemId, sitecoreItem, saveSet.Language);

                        // save out related variants
                        if (itemToSave.EditVariants != null && itemToSave.EditVariants.Count > 0)
                        {
                            // success is true here, since a failed validation returned earlier.
                            // Variants are therefore saved whenever the item carries variant
                            // edits.
                            if (success)
                            {
                                // SaveVariants is given the converted language name, not the
                                // culture. It parses that name itself and commits each variant
                                // separately.
                                this.SaveVariants(itemToSave, response, commerceServerLanguage);
                            }
                        }

                        if (itemToSave.CreateRelationships != null && itemToSave.CreateRelationships.Count > 0)
                        {
                            // Relationship creates, updates and deletes are queued only when their
                            // lists are non-empty. One item can be queued in more than one list.
                            dynamic newRelationship = new ExpandoObject();
                            newRelationship.BulkEditItem = itemToSave;
                            newRelationship.Language = saveSet.Language;
                            newRelationship.SitecoreLanguage = language;
                            newRelationships.Add(newRelationship);
                        }

                        if (itemToSave.EditRelationships != null && itemToSave.EditRelationships.Count > 0)
                        {
                            dynamic updateRelationship = new ExpandoObject();
                            updateRelationship.BulkEditItem = itemToSave;
                            updateRelationship.Language = saveSet.Language;
                            updateRelationship.SitecoreLanguage = language;
                            updatedRelationships.Add(updateRelationship);
                        }

                        if (itemToSave.DeleteRelationships != null && itemToSave.DeleteRelationships.Count > 0)
                        {
                            dynamic deleteRelationship = new ExpandoObject();
                            deleteRelationship.BulkEditItem = itemToSave;
                            deleteRelationship.Language = saveSet.Language;
                            deleteRelationship.SitecoreLanguage = language;
                            deletedRelationships.Add(deleteRelationship);
                        }

                        // saveItem is true only when at least one field other than the name was
                        // written by EditItemForBulkEdit. Otherwise the edit is cancelled.
                        if (saveItem)
                        {
                            sitecoreItem.Editing.EndEdit();
                        }
                        else
                        {
                            sitecoreItem.Editing.CancelEdit();
                        }
                    }
                }
            }

            // Relationships are created only after every item loop has finished. Each item is
            // re-read by id in its save language. CreateRelationships failures become warnings and
            // leave the response status unchanged. Ranks are then applied through
            // CreateRelationshipsRank.
            foreach (dynamic item in newRelationships)
            {
                BulkEditItem itemToSave = (BulkEditItem)item.BulkEditItem;
                string language = item.Language;
                Language sitecoreLanguage = item.SitecoreLanguage;
                Item sitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(itemToSave.ItemId), sitecoreLanguage);
                List<string> relationshipErrorMessages;
                CreateRelationships(sitecoreItem, itemToSave, language, out relationshipErrorMessages);
                if (relationshipErrorMessages != null && relationshipErrorMessages.Count > 0)
                {
                    response.Warnings.AddRange(relationshipErrorMessages);
                }

                this.CreateRelationshipsRank(sitecoreItem, itemToSave);
            }

            // Description updates run before rank updates for each queued item.
            foreach (dynamic item in updatedRelationships)
            {
                BulkEditItem itemToSave = (BulkEditItem)item.BulkEditItem;
                string language = item.Language;
                Language sitecoreLanguage = item.SitecoreLanguage;
                Item sitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(itemToSave.ItemId), sitecoreLanguage);
                UpdateRelationships(sitecoreItem, itemToSave, language);
                this.UpdateRelationshipsRank(sitecoreItem, itemToSave);
            }

            // Deletes run last, after all creates and updates. Their failures are also reported
            // only as warnings.
            foreach (dynamic item in deletedRelationships)
            {
                BulkEditItem itemToSave = (BulkEditItem)item.BulkEditItem;
                Language sitecoreLanguage = item.SitecoreLanguage;
                Item sitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(itemToSave.ItemId), sitecoreLanguage);
                List<string> relationshipErrorMessages;
                DeleteRelationships(sitecoreItem, itemToSave, out relationshipErrorMessages);
                if (relationshipErrorMessages != null && relationshipErrorMessages.Count > 0)
                {
                    response.Warnings.AddRange(relationshipErrorMessages);
                }
            }

            // The catalog cache is refreshed once, after all item and relationship changes, rather
            // than once per item.
            CatalogUtility.RefreshCatalogCache(ID.Null, null);

            return this.Json(response);
        }

        /// <summary>
        /// Validates the field alterability, including if the field is read-only or is in 
        /// an external Commerce managed catalog.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>A <see cref="bool" /> indicating whether the item is alterable.</returns>
        protected virtual bool IsWriteable(Field field)
        {
            // Returns false when the connector reports catalogs as managed by an external Commerce
            // system and the field's InnerItem has the "Managed By External Commerce System"
            // checkbox ticked. Otherwise the result is the field's own CanWrite. The method is
            // virtual, so derived controllers can change the rule that BuildResponseItemSecurity
            // uses.
            if (
                CommerceConnectorContext.Current.CatalogsManagedByExternalCommerceSystem &&
                field.InnerItem.Fields["Managed By External Commerce System"] != null &&
                ((CheckboxField)field.InnerItem.Fields["Managed By External Commerce System"]).Checked)
            {
                return false;
            }

            return field.CanWrite;
        }

        /// <summary>
        /// Prepares the fields.
        /// </summary>
        /// <param name="fieldsToUse">The fields to use.</param>
        /// <returns>A list of objects.</returns>
        private static List<object> PrepareFields(HashSet<TemplateFieldItem> fieldsToUse)
        {
            // Groups template fields by name, so that a field defined under the same name in
            // several templates becomes one TemplateField. The first item with a name creates the
            // group, and later items join it.
            Dictionary<string, TemplateField> fieldList = new Dictionary<string, TemplateField>();
            foreach (TemplateFieldItem item in fieldsToUse)
            {
                TemplateField field = null;

                if (fieldList.TryGetValue(item.Name, out field))
                {
                    field.AddTemplateFieldItem(item);
                }
                else
                {
                    field = new TemplateField(item);
                    fieldList.Add(item.Name, field);
                }
            }

            // for each item found in the dictionary, we call the "FieldsToAddToResponse" method to retrieve the data
            // we need to return for the conbination of whitelisted/blacklisted fields across all templates
            List<object> allColumns = new List<object>();
            // Each group decides through FieldsToAddToResponse which column descriptions it
            // contributes. Groups that return null or an empty list add nothing.
            foreach (var item in fieldList)
            {
                List<Dictionary<string, object>> useableColumns = item.Value.FieldsToAddToResponse();

                if (useableColumns != null && useableColumns.Count > 0)
                {
                    allColumns.AddRange(useableColumns);
                }
            }

            // A synthetic Name column keyed by NameID is always appended last. It lets the picker
            // offer the item name, which is not a template field. It is marked shared and not
            // collapsed.
            Dictionary<string, object> nameColumn = new Dictionary<string, object>();
            nameColumn.Add("itemId", NameID);
            nameColumn.Add("Name", "Name");
            nameColumn.Add("DisplayName", Translate.Text("Name"));
            nameColumn.Add("CleanDisplayName", Translate.Text("Name"));
            nameColumn.Add("Type", "Single-Line Text");
            nameColumn.Add("Source", string.Empty);
            nameColumn.Add("Unversioned", false);
            nameColumn.Add("Shared", true);
            nameColumn.Add("IsCollapsed", false);
            allColumns.Add(nameColumn);

            return allColumns;
        }

        /// <summary>
        /// Extracts the fields.
        /// </summary>
        /// <param name="fieldWhitelist">The field whitelist.</param>
        /// <param name="fieldBlackList">The field black list.</param>
        /// <param name="fieldTypeBlacklist">The field type blacklist.</param>
        /// <param name="templatesToUse">The templates to use.</param>
        /// <returns>A hashset of template field items.</returns>
        private static HashSet<TemplateFieldItem> ExtractFields(MultilistField fieldWhitelist, MultilistField fieldBlackList, MultilistField fieldTypeBlacklist, List<Item> templatesToUse)
        {
            // Collects the fields of every selected template into a set keyed by
            // TemplateFieldItemComparer, so a field reached through two templates is kept once.
            HashSet<TemplateFieldItem> fieldsToUse = new HashSet<TemplateFieldItem>(new TemplateFieldItemComparer());
            Sitecore.Data.Database database = Context.ContentDatabase;
            foreach (Item item in templatesToUse)
            {
                TemplateItem template = item;
                foreach (TemplateFieldItem field in template.Fields)
                {
                    fieldsToUse.Add(field);
                }
            }

            HashSet<TemplateFieldItem> fieldsToInclude;
            // With a whitelist, only whitelisted fields that also belong to the selected templates
            // are kept. They are looked up in the user's display language, and ids that do not
            // resolve are ignored.
            if (fieldWhitelist != null && fieldWhitelist.Count > 0)
            {
                fieldsToInclude = new HashSet<TemplateFieldItem>(new TemplateFieldItemComparer());
                foreach (ID wlFieldId in fieldWhitelist.TargetIDs)
                {
                    var field = (TemplateFieldItem)database.GetItem(wlFieldId, BusinessController.GetUserDisplayLanguage());
                    if (field != null && fieldsToUse.Contains(field))
                    {
                        fieldsToInclude.Add(field);
                    }
                }
            }
            else
            {
                // Without a whitelist, the working set is the collected set itself, and any later
                // removal changes that same set.
                fieldsToInclude = fieldsToUse;
            }

            // Field types are matched by the names of the blacklist's items. For example, a
            // blacklist item named "Rich Text" removes every field whose Type is "Rich Text".
            if (fieldTypeBlacklist != null && fieldTypeBlacklist.Count > 0)
            {
                List<Item> blacklistedFields = fieldTypeBlacklist.GetItems().ToList();
                fieldsToInclude =
                    fieldsToInclude.Where(i => !blacklistedFields.Any(b => b.Name == i.Type))
                        .ToHashSet<TemplateFieldItem>(new TemplateFieldItemComparer());
            }

            // Blacklisted fields are removed by id lookup. Removal relies on
            // TemplateFieldItemComparer equality, so a blacklisted field is removed even when it
            // was reached through a different template.
            if (fieldBlackList != null && fieldBlackList.Count > 0)
            {
                foreach (ID blacklistFieldId in fieldBlackList.TargetIDs)
                {
                    var field = (TemplateFieldItem)database.GetItem(blacklistFieldId, BusinessController.GetUserDisplayLanguage());
                    fieldsToInclude.Remove(field);
                }
            }

            return fieldsToInclude;
        }

        /// <summary>
        /// Extracts the templates.
        /// </summary>
        /// <param name="foldersToInspect">The folders to inspect.</param>
        /// <param name="templateWhitelist">The template whitelist.</param>
        /// <param name="templateBlacklist">The template blacklist.</param>
        /// <param name="templateNameBlacklist">The templates names to black list.</param>
        /// <returns>A list of items.</returns>
        private static List<Item> ExtractTemplates(MultilistField foldersToInspect, MultilistField templateWhitelist, MultilistField templateBlacklist, string templateNameBlacklist)
        {
            // Chooses the template items whose fields may become columns. A template whitelist
            // replaces the folder search entirely. The template blacklist and the template name
            // blacklist are then applied in turn.
            List<string> blacklistedTemplates = new List<string>();

            // get the pipe delimited template blacklist
            if (!string.IsNullOrWhiteSpace(templateNameBlacklist))
            {
                // Names are split on '|' without trimming, so each entry must match a template
                // name exactly, including case and spaces.
                string[] array = templateNameBlacklist.Split('|');
                blacklistedTemplates = array.ToList();
            }

            // some simple Linqing
            Sitecore.Data.Database database = Context.ContentDatabase;
            // The whitelist ids are mapped to items lazily. Count() performs the lookups, and
            // ToList performs them again when the whitelist is used.
            IEnumerable<Item> whitelistItems = templateWhitelist.TargetIDs.Select(i => database.GetItem(i));
            List<Item> templatesToUse = new List<Item>();
            // Without a whitelist, every descendant of each configured folder whose template name
            // is exactly "Template" is collected.
            if (whitelistItems == null || whitelistItems.Count() == 0)
            {
                foreach (ID folderId in foldersToInspect.TargetIDs)
                {
                    IEnumerable<Item> templates = database.GetItem(folderId, BusinessController.GetUserDisplayLanguage()).Axes.GetDescendants().Where(x => x.TemplateName.Equals("Template"));

                    if (templates != null && templates.Count() > 0)
                    {
                        // found more templates for this
                        templatesToUse.AddRange(templates);
                    }
                }
            }
            else
            {
                // The whitelisted items are used as they are, without checking that they are
                // templates or that they sit in the configured folders.
                templatesToUse = whitelistItems.ToList();
            }

            if (templateBlacklist != null && templateBlacklist.Count > 0)
            {
                IEnumerable<Item> blacklistItems = templateBlacklist.TargetIDs.Select(i => database.GetItem(i, BusinessController.GetUserDisplayLanguage()));
                // Except removes blacklisted items by Item equality, and also drops any duplicate
                // templates collected from overlapping folders.
                templatesToUse = templatesToUse.Except(blacklistItems).ToList();
            }

            // do not add templates that are in the blacklist
            if (blacklistedTemplates != null && blacklistedTemplates.Count > 0)
            {
                // Templates are then removed whose name appears in the name blacklist. The
                // comparison is ordinal and case-sensitive.
                templatesToUse = templatesToUse.Where(t1 => !blacklistedTemplates.Any(b => b == t1.Name)).ToList();
            }

            return templatesToUse;
        }

        /// <summary>
        /// Edits the item.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="itemId">The item id.</param>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="errorLanguage">The error language.</param>
        /// <returns>A value indicating whether the item was updated.</returns>
        private static bool EditItemForBulkEdit(BulkEditUpdateResponse response, IBulkFieldItem itemToSave, ID itemId, Item sitecoreItem, string errorLanguage)
        {
            // Applies each posted field value to an item that the caller has already put into
            // editing mode. Bad values and unknown fields are reported on the response with Status
            // "errors" and do not stop the loop. The return value is true only when at least one
            // field other than the name was written, and callers use it to choose EndEdit or
            // CancelEdit.
            bool success = false;
            if (itemToSave.Fields != null && itemToSave.Fields.Count > 0)
            {
                foreach (BulkEditField field in itemToSave.Fields)
                {
                    // The NameID identifier stands for the item name, so its value renames the
                    // item. The rename does not set the return flag.
                    if (field.FieldIdentifier.Equals(NameID))
                    {
                        sitecoreItem.Name = field.FieldValue;
                    }
                    else
                    {
                        Field sitecoreField;

                        ID fieldId;
                        // An identifier that parses as an ID is looked up by field id. Anything
                        // else is treated as a field name.
                        if (ID.TryParse(field.FieldIdentifier, out fieldId))
                        {
                            sitecoreField = sitecoreItem.Fields[fieldId];
                        }
                        else
                        {
                            sitecoreField = sitecoreItem.Fields[field.FieldIdentifier];
                        }

                        // Fields that are missing, or whose name IsEditableFieldName rejects, are
                        // reported with the same "could not be found" message.
                        if (sitecoreField != null && IsEditableFieldName(sitecoreField.Name))
                        {
                            string parsedFieldValue;
                            // The value is normalised to invariant form before it is stored, so
                            // decimal fields keep the same stored format whatever the editor's
                            // culture.
                            if (!ParseCultureInvariantFieldValue(sitecoreField, field.FieldValue, out parsedFieldValue))
                            {
                                response.Status = "errors";
                                response.AddErrorMessageForItem(errorLanguage, itemId.ToString(), Translate.Text("The value was specified in an invalid format."));
                            }
                            else
                            {
                                sitecoreField.Value = parsedFieldValue;
                                success = true;
                            }
                        }
                        else
                        {
                            response.Status = "errors";
                            response.AddErrorMessageForItem(errorLanguage, itemId.ToString(), Translate.Text("A field was not updated because it could not be found."));
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Gets the formatted field value depending on the field type..
        /// </summary>
        /// <param name="field">The field to get the value from.</param>
        /// <returns>A string containing the formatted value.</returns>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Decimal.TryParse(System.String,System.Globalization.NumberStyles,System.IFormatProvider,System.Decimal@)", Justification = "Out parameter already set to default in event parsing fails.")]
        private static string GetFormattedFieldValue(Field field)
        {
            Assert.IsNotNull(field, "field cannot be null");

            // Values of "Commerce Decimal Control" fields are stored in invariant form and shown
            // in the client language with two decimals. For example, stored "1234.5" with a German
            // client culture becomes "1234,50". Other field types return their raw value.
            if (field.Type.Equals(CommerceDecimalControlType, StringComparison.OrdinalIgnoreCase))
            {
                // A blank stored decimal is shown as an empty string rather than as zero.
                if (string.IsNullOrWhiteSpace(field.Value))
                {
                    return string.Empty;
                }

                decimal newValue = 0.00M;
                CultureInfo ci = CultureInfo.GetCultureInfo(Sitecore.Configuration.State.ClientLanguage);
                // The parse result is ignored, so a stored value that cannot be parsed is shown as
                // zero in the client's format.
                decimal.TryParse(field.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out newValue);
                return newValue.ToString("0.00", ci);
            }

            return field.Value;
        }

        /// <summary>
        /// Parses the field value for type.
        /// </summary>
        /// <param name="field">The field to parse the value for.</param>
        /// <param name="fieldValue">The field value.</param>
        /// <param name="parsedFieldValue">The parsed field value.</param>
        /// <returns>A value indicating whether the fields can be parsed correctly.</returns>
        private static bool ParseCultureInvariantFieldValue(Field field, string fieldValue, out string parsedFieldValue)
        {
            // The inverse of GetFormattedFieldValue. Decimal input is parsed in the client
            // language and rewritten as invariant text with two decimals, and any other field type
            // passes through unchanged.
            Assert.IsNotNull(field, "field cannot be null");
            if (field.Type.Equals(CommerceDecimalControlType, StringComparison.OrdinalIgnoreCase))
            {
                // Blank decimal input clears the field and counts as success.
                if (string.IsNullOrWhiteSpace(fieldValue))
                {
                    parsedFieldValue = string.Empty;
                    return true;
                }

                decimal newValue = 0.00M;
                CultureInfo ci = CultureInfo.GetCultureInfo(Sitecore.Configuration.State.ClientLanguage);
                // NumberStyles.Any accepts group separators and currency symbols. For example,
                // "1.234,5" under a German client culture parses to 1234.5 and is stored as
                // "1234.50". Input that does not parse returns false, with an empty output value.
                if (!decimal.TryParse(fieldValue, NumberStyles.Any, ci, out newValue))
                {
                    parsedFieldValue = string.Empty;
                    return false;
                }

                parsedFieldValue = newValue.ToString("0.00", CultureInfo.InvariantCulture);
                return true;
            }

            parsedFieldValue = fieldValue;
            return true;
        }

        /// <summary>
        /// Creates the relationships rank.
        /// </summary>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="itemToSave">The item to save.</param>
        private void CreateRelationshipsRank(Item sitecoreItem, BulkEditItem itemToSave)
        {
            // Applies the ranks of newly created relationships to the Commerce entity behind the
            // item. The entity is loaded by the item's "CatalogName" field and its name, with a
            // null culture. Each created relationship is converted with ConvertToRankItem, the
            // ranks are applied by UpdateRelationshipRanks, and the entity is saved. Items that
            // are neither categories nor products are left unchanged.
            ICatalogRepository repo = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            List<CommerceRankItem> relationships = new List<CommerceRankItem>();
            foreach (BulkCreateRelationship rel in itemToSave.CreateRelationships)
            {
                relationships.Add(this.ConvertToRankItem(rel));
            }

            if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
            {
                Category category = repo.GetCategory(sitecoreItem["CatalogName"], sitecoreItem.Name, null, true);
                BaseController.UpdateRelationshipRanks(category.RelatedCategories, category.RelatedProducts, relationships);
                category.Save();
            }
            else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
            {
                Product product = repo.GetProduct(sitecoreItem["CatalogName"], sitecoreItem.Name, null, true);
                BaseController.UpdateRelationshipRanks(product.RelatedCategories, product.RelatedProducts, relationships);
                product.Save();
            }
        }

        /// <summary>
        /// Updates the relationships rank.
        /// </summary>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="itemToSave">The item to save.</param>
        private void UpdateRelationshipsRank(Item sitecoreItem, BulkEditItem itemToSave)
        {
            // Same flow as CreateRelationshipsRank, but driven by the edited relationships. Rank
            // changes therefore persist even when a relationship's description did not change.
            ICatalogRepository repo = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            List<CommerceRankItem> relationships = new List<CommerceRankItem>();
            foreach (BulkEditRelationship rel in itemToSave.EditRelationships)
            {
                relationships.Add(this.ConvertToRankItem(rel));
            }

            if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
            {
                Category category = repo.GetCategory(sitecoreItem["CatalogName"], sitecoreItem.Name, null, true);
                BaseController.UpdateRelationshipRanks(category.RelatedCategories, category.RelatedProducts, relationships);
                category.Save();
            }
            else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
            {
                Product product = repo.GetProduct(sitecoreItem["CatalogName"], sitecoreItem.Name, null, true);
                BaseController.UpdateRelationshipRanks(product.RelatedCategories, product.RelatedProducts, relationships);
                product.Save();
            }
        }

        /// <summary>
        /// Converts to a rank item.
        /// </summary>
        /// <param name="relationship">A relationship.</param>
        /// <returns>A converted rank item.</returns>
        private CommerceRankItem ConvertToRankItem(IRelationship relationship)
        {
            // Resolves the relationship's target in the content database's default language to
            // find its catalog and Commerce key. A category target fills CategoryName and a
            // product target fills ProductID, both from the item name. The rank is copied as it
            // is.
            Item targetItem = Context.ContentDatabase.GetItem(relationship.TargetItemId);
            CommerceRankItem item = new CommerceRankItem();

            item.RelationshipName = relationship.RelationshipName;
            item.TargetCatalog = targetItem["CatalogName"];

            if (CatalogUtility.IsItemDerivedFromCommerceTemplate(targetItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
            {
                item.CategoryName = targetItem.Name;
            }
            else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(targetItem, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
            {
                item.ProductID = targetItem.Name;
            }

            item.Rank = relationship.Rank;

            return item;
        }

        /// <summary>
        /// Validates the bulk edit request.
        /// </summary>
        /// <param name="updateRequest">The update request.</param>
        /// <param name="response">The response.</param>
        /// <returns>Indicates whether the request is valid or not.</returns>
        private bool ValidateBulkEditRequest(BulkEditUpdateRequest updateRequest, BulkEditUpdateResponse response)
        {
            // Runs every edit of every save set inside BeginEdit/CancelEdit, so that validators
            // see the new values without persisting them. Errors are collected for all items
            // rather than stopping at the first one. The result is false when any id is malformed,
            // any item is missing, or any name, display name, field, variant or relationship
            // description check fails.
            Assert.IsNotNull(updateRequest, "updateRequest cannot be null.");
            Assert.IsNotNull(response, "response cannot be null.");

            bool status = true;

            // perform save
            foreach (var saveSet in updateRequest.ItemsToSaveByLanguage)
            {
                var commerceServerLanguage = CommerceUtility.ConvertCultureToLanguage(saveSet.Language);
                var itemList = saveSet.ItemsToUpdate;
                if (itemList != null)
                {
                    foreach (var itemToSave in itemList)
                    {
                        ID itemId;
                        // A malformed id or a missing item also sets Status to "failure". Other
                        // validation errors only add messages, and SaveWorkspace sets the failure
                        // status when false is returned.
                        if (!ID.TryParse(itemToSave.ItemId, out itemId))
                        {
                            response.Status = "failure";
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), Translate.Text("The item did not specify an id or the id was specified in an incorrect format."));
                            status = false;
                            continue;
                        }

                        Language language;
                        // An unrecognised language throws instead of being reported, which aborts
                        // validation of the whole request.
                        if (!Language.TryParse(commerceServerLanguage, out language))
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The language {0} is not recognized."), commerceServerLanguage));
                        }

                        Item sitecoreItem = Context.ContentDatabase.GetItem(itemId, language);
                        if (sitecoreItem == null)
                        {
                            response.Status = "failure";
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), Translate.Text("The item was not updated because it could not be found. It may have been deleted."));
                            status = false;
                            continue;
                        }

                        // Editing mode is required so that EditItemForBulkEdit can assign field
                        // values. Those values are discarded by the CancelEdit at the end of the
                        // iteration.
                        sitecoreItem.Editing.BeginEdit();

                        // perform the edit to the item in edit mode
                        EditItemForBulkEdit(response, itemToSave, itemId, sitecoreItem, saveSet.Language);

                        // Name and display name are validated after the edit has been applied, so
                        // the posted values are the ones checked.
                        ValidationError nameError = this.ValidateName(sitecoreItem);
                        if (nameError != null)
                        {
                            status = false;
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), nameError);
                        }

                        ValidationError displayNameError = this.ValidateDisplayName(sitecoreItem, "__Display name");
                        if (displayNameError != null)
                        {
                            status = false;
                            response.AddErrorMessageForItem(saveSet.Language, itemId.ToString(), displayNameError);
                        }

                        // Field-level validation of the edited item is done by
                        // ValidationHelper.ValidateItem. Any errors it returns fail the request.
                        List<ValidationError> fieldErrors = ValidationHelper.ValidateItem(sitecoreItem);

                        if (fieldErrors != null && fieldErrors.Count > 0)
                        {
                            status = false;
                            response.AddErrorMessagesForItem(saveSet.Language, itemId.ToString(), fieldErrors);
                        }

                        if (itemToSave.EditVariants != null && itemToSave.EditVariants.Count > 0)
                        {
                            // Variant edits are validated on the variant items themselves. Any
                            // failure there fails the whole request.
                            if (!this.ValidateVariants(itemToSave, response, saveSet.Language))
                            {
                                status = false;
                            }
                        }

                        if (itemToSave.CreateRelationships != null && itemToSave.CreateRelationships.Count > 0)
                        {
                            foreach (var relationship in itemToSave.CreateRelationships)
                            {
                                // Descriptions longer than 256 characters are rejected. The limit
                                // covers the whole posted string, so a two-way value "a|b" counts
                                // both parts and the separator. For example, 200 + 1 + 100 gives
                                // 301, which is rejected.
                                if (!string.IsNullOrWhiteSpace(relationship.Description) && relationship.Description.Length > 256)
                                {
                                    // The error is keyed by the relationship's ItemId and tagged
                                    // with the parent item and the "RelationshipDescription"
                                    // control, so the client can mark the right grid cell.
                                    response.AddErrorMessageForItem(saveSet.Language, relationship.ItemId, new ValidationError() { ErrorMessage = Translate.Text("The description can only be 256 characters or fewer."), Group = "Relationship", ParentId = itemToSave.ItemId, ControlId = "RelationshipDescription" });
                                    status = false;
                                }
                            }
                        }

                        if (itemToSave.EditRelationships != null && itemToSave.EditRelationships.Count > 0)
                        {
                            foreach (var relationship in itemToSave.EditRelationships)
                            {
                                if (!string.IsNullOrWhiteSpace(relationship.Description) && relationship.Description.Length > 256)
                                {
                                    response.AddErrorMessageForItem(saveSet.Language, relationship.ItemId, new ValidationError() { ErrorMessage = Translate.Text("The description can only be 256 characters or fewer."), Group = "Relationship", ParentId = itemToSave.ItemId, ControlId = "RelationshipDescription" });
                                    status = false;
                                }
                            }
                        }

                        // The edit is always cancelled here, so the validation pass leaves no
                        // change on the item.
                        sitecoreItem.Editing.CancelEdit();
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Validates the variants.
        /// </summary>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="response">The response.</param>
        /// <param name="commerceServerLanguage">The commerce server language.</param>
        /// <returns>Returns whether operation was success or not.</returns>
        private bool ValidateVariants(BulkEditItem itemToSave, BulkEditUpdateResponse response, string commerceServerLanguage)
        {
            // Validates each variant edit by applying it inside BeginEdit/CancelEdit and running
            // the name, display name and field validators. Here the commerceServerLanguage
            // parameter receives the save set's culture string, which is used only to key error
            // messages.
            Assert.IsNotNull(itemToSave, "itemToSave cannot be null.");
            Assert.IsNotNull(itemToSave.EditVariants, "EditVariants cannot be null.");
            Assert.IsNotNull(response, "Response cannot be null.");

            bool status = true;
            Database sitecoreDB = Context.ContentDatabase;
            foreach (BuildEditVariant item in itemToSave.EditVariants)
            {
                ID itemId;
                if (!ID.TryParse(item.ItemId, out itemId))
                {
                    // A malformed variant id sets Status "errors" and skips the variant. The
                    // returned status is not changed by it.
                    response.Status = "errors";
                    response.AddErrorMessageForItem(commerceServerLanguage, itemId.ToString(), Translate.Text("The item did not specify an id or the id was specified in an incorrect format."));
                    continue;
                }

                var sitecoreItem = sitecoreDB.GetItem(itemId);
                sitecoreItem.Editing.BeginEdit();
                // Validation runs only when the edit wrote at least one field other than the name.
                // A variant whose edit writes no such field is not validated.
                if (EditItemForBulkEdit(response, item, itemId, sitecoreItem, commerceServerLanguage))
                {
                    ValidationError nameError = this.ValidateName(sitecoreItem);
                    if (nameError != null)
                    {
                        // Errors are tagged with the parent item id and the group "Variant", so
                        // the client can attach them to the variant grid under their product.
                        nameError.ParentId = itemToSave.ItemId;
                        nameError.Group = "Variant";
                        response.AddErrorMessageForItem(commerceServerLanguage, sitecoreItem.ID.ToString(), nameError);
                        status = false;
                    }

                    ValidationError displayNameError = this.ValidateDisplayName(sitecoreItem, "__Display name");
                    if (displayNameError != null)
                    {
                        displayNameError.ParentId = itemToSave.ItemId;
                        displayNameError.Group = "Variant";
                        response.AddErrorMessageForItem(commerceServerLanguage, sitecoreItem.ID.ToString(), displayNameError);
                        status = false;
                    }

                    List<ValidationError> fieldErrors = ValidationHelper.ValidateItem(sitecoreItem);

                    if (fieldErrors != null && fieldErrors.Count > 0)
                    {
                        foreach (ValidationError err in fieldErrors)
                        {
                            err.ParentId = itemToSave.ItemId;
                            err.Group = "Variant";
                        }

                        response.AddErrorMessagesForItem(commerceServerLanguage, sitecoreItem.ID.ToString(), fieldErrors);
                        status = false;
                    }
                }

                // The variant edit is always cancelled. Variant changes are committed later, by
                // SaveVariants.
                sitecoreItem.Editing.CancelEdit();
            }

            return status;
        }

        /// <summary>
        /// Saves the variants.
        /// </summary>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="response">The response.</param>
        /// <param name="language">The language.</param>
        private void SaveVariants(BulkEditItem itemToSave, BulkEditUpdateResponse response, string language)
        {
            // Commits the posted variant edits. Each variant is loaded in the given language,
            // edited, and then ended or cancelled depending on whether EditItemForBulkEdit wrote a
            // field other than the name. The language argument is the converted language name, so
            // error messages here are keyed by that name rather than by the culture.
            Assert.IsNotNull(itemToSave, "itemToSave cannot be null.");
            Assert.IsNotNull(itemToSave.EditVariants, "EditVariants cannot be null.");
            Assert.IsNotNull(response, "Response cannot be null.");
            Assert.IsNotNull(language, "language cannot be null.");

            Database sitecoreDB = Context.ContentDatabase;

            Language commerceServerLanguage;
            // An unrecognised language throws before any variant is touched.
            if (!Language.TryParse(language, out commerceServerLanguage))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Translate.Text("The language {0} is not recognized."), language));
            }

            foreach (BuildEditVariant item in itemToSave.EditVariants)
            {
                ID itemId;
                // A malformed variant id is reported with Status "errors" and skipped, and the
                // remaining variants are still saved.
                if (!ID.TryParse(item.ItemId, out itemId))
                {
                    response.Status = "errors";
                    response.AddErrorMessageForItem(language, itemId.ToString(), Translate.Text("The item did not specify an id or the id was specified in an incorrect format."));
                    continue;
                }

                var sitecoreItem = sitecoreDB.GetItem(itemId, commerceServerLanguage);
                sitecoreItem.Editing.BeginEdit();
                if (EditItemForBulkEdit(response, item, itemId, sitecoreItem, language))
                {
                    sitecoreItem.Editing.EndEdit();
                }
                else
                {
                    sitecoreItem.Editing.CancelEdit();
                }
            }
        }

        /// <summary>
        /// Creates the relationships.
        /// </summary>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="commerceServerLanguage">The commerce server language.</param>
        /// <param name="errorMessages">The error messages.</param>
        private void CreateRelationships(Item sitecoreItem, BulkEditItem itemToSave, string commerceServerLanguage, out List<string> errorMessages)
        {
            // Creates each posted relationship in the Commerce catalog. Source and target types
            // are chosen by category template: anything not derived from the category template is
            // treated as a product. Catalog names come from each item's "catalogName" field and
            // the Commerce keys from the item names.
            errorMessages = new List<string>();
            ICatalogRepository catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            Database sitecoreDatabase = Context.ContentDatabase;
            foreach (var newRelationship in itemToSave.CreateRelationships)
            {
                CatalogClassTypes sourceType;
                if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    sourceType = CatalogClassTypes.CategoryClass;
                }
                else
                {
                    sourceType = CatalogClassTypes.ProductClass;
                }

                // The target item is resolved in the content database's default language. Only its
                // template, name and catalog field are used.
                Item targetItem = sitecoreDatabase.GetItem(ID.Parse(newRelationship.TargetItemId));

                CatalogClassTypes targetType;
                if (CatalogUtility.IsItemDerivedFromCommerceTemplate(targetItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    targetType = CatalogClassTypes.CategoryClass;
                }
                else
                {
                    targetType = CatalogClassTypes.ProductClass;
                }

                try
                {
                    string descriptionText = string.Empty;
                    // The comparison ignores case, so the "Two-Way" value offered by
                    // BuildIsReciprocalOptions selects this path.
                    if (string.Equals(newRelationship.IsReciprocal, "Two-way", StringComparison.OrdinalIgnoreCase))
                    {
                        string reciprocatedRelationshipId = string.Empty;
                        string reciprocatedRelationshipDescription = string.Empty;
                        // For two-way relationships the description may hold "forward|reverse".
                        // For example, "Fits|Fitted by" gives "Fits" on the new relationship and
                        // "Fitted by" on its reciprocal. Without a '|', the reverse description is
                        // empty.
                        if (!string.IsNullOrWhiteSpace(newRelationship.Description))
                        {
                            string[] relationshipDescriptionItems = newRelationship.Description.Split(new char[] { '|' });
                            descriptionText = relationshipDescriptionItems[0];
                            if (relationshipDescriptionItems.Length > 1)
                            {
                                reciprocatedRelationshipDescription = relationshipDescriptionItems[1];
                            }
                        }

                        // Two-way creation passes separate new GUIDs for the forward relationship
                        // and its reciprocal.
                        catalogRepository.CreateCatalogRelationship(sitecoreItem.Fields["catalogName"].Value, targetItem.Fields["catalogName"].Value, sitecoreItem.Name, targetItem.Name, sourceType, targetType, newRelationship.RelationshipName, descriptionText, Guid.NewGuid(), null, reciprocatedRelationshipDescription, null, Guid.NewGuid(), out reciprocatedRelationshipId, commerceServerLanguage);
                    }
                    else
                    {
                        // A one-way relationship uses the whole description, with null replaced by
                        // an empty string.
                        descriptionText = newRelationship.Description ?? string.Empty;
                        catalogRepository.CreateCatalogRelationship(sitecoreItem.Fields["catalogName"].Value, targetItem.Fields["catalogName"].Value, sitecoreItem.Name, targetItem.Name, sourceType, targetType, newRelationship.RelationshipName, descriptionText, Guid.NewGuid(), null, commerceServerLanguage);
                    }
                }
                catch (CatalogRemoveException rex)
                {
                    // Only CatalogRemoveException is caught and turned into a message. Any other
                    // exception propagates to SaveWorkspace.
                    string msg = Translate.Text("The {0} relationship from {1} to {2} could not be deleted. {3}");
                    errorMessages.Add(string.Format(CultureInfo.CurrentCulture, msg, newRelationship.RelationshipName, sitecoreItem.Name, targetItem.Name, rex.Message));
                }
            }
        }

        /// <summary>
        /// Deletes the relationships.
        /// </summary>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="errorMessages">The error messages.</param>
        private void DeleteRelationships(Item sitecoreItem, BulkEditItem itemToSave, out List<string> errorMessages)
        {
            // Deletes each posted relationship in the Commerce catalog in one direction. When a
            // delete succeeds, the source item is evicted from Sitecore caches and queued for
            // re-indexing, so the search-based relationship listing picks up the change.
            errorMessages = new List<string>();
            ICatalogRepository catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            Database sitecoreDatabase = Context.ContentDatabase;
            ICommerceSearchManager mgr = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();

            foreach (var deleteRelationship in itemToSave.DeleteRelationships)
            {
                CatalogClassTypes targetType;
                // The target type comes from the posted TargetClassType, not from the target's
                // template. Only the exact string "Category" means a category.
                if (deleteRelationship.TargetClassType.Equals("Category"))
                {
                    targetType = CatalogClassTypes.CategoryClass;
                }
                else
                {
                    targetType = CatalogClassTypes.ProductClass;
                }

                Item targetItem = sitecoreDatabase.GetItem(ID.Parse(deleteRelationship.TargetItemId));

                // The source type follows the source item's template: category-derived items are
                // categories, and everything else is treated as a product.
                CatalogClassTypes sourceType;
                if (CatalogUtility.IsItemDerivedFromCommerceTemplate(sitecoreItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    sourceType = CatalogClassTypes.CategoryClass;
                }
                else
                {
                    sourceType = CatalogClassTypes.ProductClass;
                }

                bool removedRelationship = false;
                try
                {
                    // delete the relationship in one direction only
                    removedRelationship = catalogRepository.DeleteCatalogRelationship(sitecoreItem.Fields["catalogName"].Value, targetItem.Fields["catalogName"].Value, sitecoreItem.Name, targetItem.Name, sourceType, targetType, deleteRelationship.RelationshipName, false);
                }
                catch (CatalogRemoveException rex)
                {
                    // A failed delete is recorded as a message. removedRelationship then stays
                    // false, so the cache eviction and re-indexing are skipped.
                    string msg = Translate.Text("The {0} relationship from {1} to {2} could not be deleted. {3}");
                    errorMessages.Add(string.Format(CultureInfo.CurrentCulture, msg, deleteRelationship.RelationshipName, sitecoreItem.Name, targetItem.Name, rex.Message));
                }

                // refresh/invalidate/queue each items
                if (removedRelationship)
                {
                    // Only the source item is evicted and queued. The target item is left as it
                    // is.
                    CommerceUtility.RemoveItemFromSitecoreCaches(sitecoreItem.ID, sitecoreDatabase.Name);
                    mgr.AddToIndexingQueue(sitecoreItem.ID, sitecoreDatabase);
                }
            }
        }

        /// <summary>
        /// Updates the relationships.
        /// </summary>
        /// <param name="parentItem">The parent item.</param>
        /// <param name="itemToSave">The item to save.</param>
        /// <param name="commerceServerLanguage">The commerce server language.</param>
        private void UpdateRelationships(Item parentItem, BulkEditItem itemToSave, string commerceServerLanguage)
        {
            // Updates relationship descriptions. A value containing '|' is split, and its second
            // part is written to the reverse relationship from the target back to the parent item.
            // For example, "x|y|z" writes "x" forward and "y" in reverse, and "z" is dropped.
            // Without a '|', only the forward description changes.
            foreach (BulkEditRelationship updateRelationship in itemToSave.EditRelationships)
            {
                string descriptionText = updateRelationship.Description;
                string correspondingDescriptionText = string.Empty;
                bool hasCorrespondingDescription = false;

                if (!string.IsNullOrWhiteSpace(descriptionText) && descriptionText.Contains("|"))
                {
                    string[] split = descriptionText.Split(new char[] { '|' });
                    descriptionText = split[0];
                    correspondingDescriptionText = split[1];
                    hasCorrespondingDescription = true;
                }

                // The forward update runs whether or not a reverse description was supplied.
                this.UpdateRelationship(parentItem, updateRelationship.TargetItemId, updateRelationship.RelationshipName, descriptionText);

                if (hasCorrespondingDescription)
                {
                    // The target is looked up in the parent's language. When it cannot be found,
                    // the reverse update is skipped without reporting anything.
                    Item targetItem = Context.ContentDatabase.GetItem(updateRelationship.TargetItemId, parentItem.Language);
                    if (targetItem != null)
                    {
                        this.UpdateRelationship(targetItem, parentItem.ID.ToString(), updateRelationship.RelationshipName, correspondingDescriptionText);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the column response item for the columns picker.
        /// </summary>
        /// <param name="token">The token being parsed.</param>
        /// <returns>A dictionary or null.</returns>
        private object BuildColumnResponseItemForColumnsPicker(string token)
        {
            // Turns one saved token such as "id,True" into a picker entry holding the id, the
            // collapsed flag, a name and a display name. bool.Parse accepts only "True" or
            // "False", ignoring case, so any other flag throws. A token without a comma also
            // throws, because its second part is missing.
            Assert.IsNotNullOrEmpty(token, "Token cannot be null or empty.");
            string[] tokenValues = token.Split(new[] { ',' });
            string itemId = tokenValues[0];
            bool collapsed = bool.Parse(tokenValues[1]);
            Dictionary<string, object> select = new Dictionary<string, object>();
            select.Add("itemId", itemId);
            select.Add("IsCollapsed", collapsed);

            // The NameID token stands for the item name and gets a translated "Name" label.
            if (itemId == NameID)
            {
                select.Add("Name", "Name");
                select.Add("DisplayName", Translate.Text("Name"));
            }
            else if (itemId.IndexOf('{') != 0)
            {
                // these are columns for the relationship display... none of these are template items.
                // these are hard coded in the list and with unique "itemId"s.
                select.Add("Name", itemId);
                select.Add("DisplayName", Translate.Text("Description"));
            }
            else
            {
                // Other tokens are treated as template field ids and looked up in the user's
                // display language.
                TemplateFieldItem field = (TemplateFieldItem)Context.ContentDatabase.GetItem(ID.Parse(itemId), GetUserDisplayLanguage());
                if (field != null)
                {
                    select.Add("Name", field.Name);
                    // The display name comes from the field's "__Display name", requested through
                    // GetField with Title, or with DisplayName when Title is blank, as the second
                    // argument. Entries that are not collapsed get the owning template's name
                    // appended. For example, "Price" on template "Product" becomes "Price
                    // (Product)".
                    select.Add("DisplayName", collapsed ? field.InnerItem.GetField("__Display name", !string.IsNullOrWhiteSpace(field.InnerItem["Title"]) ? field.InnerItem["Title"] : field.DisplayName) : field.InnerItem.GetField("__Display name", !string.IsNullOrWhiteSpace(field.InnerItem["Title"]) ? field.InnerItem["Title"] : field.DisplayName) + " (" + field.Template.DisplayName + ")");
                }
                else
                {
                    // Null marks a field that no longer resolves. GetWorkspaceColumnsForPicker
                    // filters these entries out.
                    select = null;
                }
            }

            return select;
        }

        /// <summary>
        /// Builds the response item.
        /// </summary>
        /// <param name="item">The item to build the response for.</param>
        /// <param name="fieldNames">The field names to add.</param>
        /// <param name="supportsRequestedLanguage">Indicates whether the item is in the requested language or has no versions in the requested language.</param>
        /// <returns>A dictionary which represents the item.</returns>
        private object BuildResponseItem(Item item, List<string> fieldNames, bool supportsRequestedLanguage)
        {
            // Builds one grid row as a dictionary keyed by column field name, always including
            // itemId. A field is added only when GetField returns a non-blank value for it, so
            // blank fields are left out of the row. Each field is added once, however often it
            // appears in fieldNames.
            Assert.IsNotNull(item, "item");
            Assert.IsNotNull(fieldNames, "fieldNames");

            Dictionary<string, object> itemDictionary = new Dictionary<string, object>();
            itemDictionary.Add("itemId", item.ID.ToString());

            foreach (string fieldName in fieldNames)
            {
                // The "Name" column takes the item name, not a field value.
                if (fieldName.Equals("Name", StringComparison.OrdinalIgnoreCase))
                {
                    itemDictionary.Add(fieldName, item.Name);
                }
                else if (!string.IsNullOrWhiteSpace(item.GetField(fieldName, string.Empty)) && !itemDictionary.ContainsKey(fieldName))
                {
                    // Values go through GetFormattedFieldValue, so decimal fields reach the client
                    // in the client's culture.
                    itemDictionary.Add(fieldName, GetFormattedFieldValue(item.Fields[fieldName]));
                }
            }

            // always send back the Sitecore display name so we can check for blanks where the display name 
            // is always a required field.
            if (!itemDictionary.ContainsKey("__Display name"))
            {
                // The display name is always included, even when it is blank, so the client can
                // detect a missing required display name.
                itemDictionary.Add("__Display name", item.Fields["__Display name"].Value);
            }

            // Every row also carries per-column security, a product-family flag from
            // HasVariantTemplate, a product flag and the language flag. The client reads these
            // through the underscore-prefixed keys.
            itemDictionary.Add("_Security", this.BuildResponseItemSecurity(item, fieldNames));
            itemDictionary.Add("_IsProductFamily", this.HasVariantTemplate(item.ID.ToString()));
            itemDictionary.Add("_IsProduct", CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate));
            itemDictionary.Add("SupportsRequestedLanguage", supportsRequestedLanguage);

            return itemDictionary;
        }

        /// <summary>
        /// Builds the response item.
        /// </summary>
        /// <param name="relationshipInfo">The relationship info.</param>
        /// <param name="relationshipFieldNames">The relationship field names.</param>
        /// <param name="requestedLanguage">The requested language.</param>
        /// <param name="sourceItem">The source item.</param>
        /// <returns>A dictionary which represents the relationship.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private Dictionary<string, object> BuildRelationshipResponseItem(CatalogRelationshipsDataSet.CatalogRelationship relationshipInfo, List<string> relationshipFieldNames, string requestedLanguage, Item sourceItem)
        {
            Assert.IsNotNull(relationshipInfo, "relationshipInfo");
            Assert.IsNotNull(relationshipFieldNames, "relationshipFieldNames");

            // The translated labels are shown to the user. tempTargetItemType keeps the
            // untranslated value that drives the lookups. A target counts as a category whenever
            // TargetCategoryName is non-blank.
            string TranslatedCategory = Translate.Text("Category");
            string TranslatedProduct = Translate.Text("Product");
            string TranslatedOneWay = Translate.Text("One-way");
            string TranslatedTwoWay = Translate.Text("Two-way");
            string TargetItemType = string.IsNullOrWhiteSpace(relationshipInfo.TargetCategoryName) ? TranslatedProduct : TranslatedCategory;

            string tempTargetItemType = string.IsNullOrWhiteSpace(relationshipInfo.TargetCategoryName) ? "Product" : "Category";

            Dictionary<string, object> responseItem = new Dictionary<string, object>();
            ICatalogRepository repo = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            // The target catalog is loaded by name so that its Sitecore item can supply the
            // catalog display name and the row id.
            ProductCatalog catalog = repo.GetCatalog(relationshipInfo.TargetCatalogName);
            CatalogItem targetEntity = null;
            string culture = CommerceUtility.ConvertLanguageToCulture(requestedLanguage);
            if (tempTargetItemType == "Category")
            {
                // The target entity is loaded in the requested culture. Only its ExternalId is
                // used afterwards.
                targetEntity = repo.GetCategory(relationshipInfo.TargetCatalogName, relationshipInfo.TargetCategoryName, culture, true);
            }
            else
            {
                targetEntity = repo.GetProduct(relationshipInfo.TargetCatalogName, relationshipInfo.TargetProductId, culture, true);
            }

            Item sitecoreItem = null;
            Item targetCatalog = null;
            Language language;
            // An unparseable requested language falls back to the client language, so the Sitecore
            // lookups below always have a language.
            if (!Language.TryParse(requestedLanguage, out language))
            {
                language = Language.Parse(Sitecore.Configuration.State.ClientLanguage);
            }

            if (targetEntity != null)
            {
                // Commerce external ids are GUIDs. Formatting them with "B" gives the braced form
                // that ID.Parse accepts. The same conversion is applied to the catalog below.
                sitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(targetEntity.ExternalId.ToString("B")), language);
            }

            if (catalog != null)
            {
                targetCatalog = Context.ContentDatabase.GetItem(ID.Parse(catalog.ExternalId.ToString("B")), language);
            }

            // Known relationship columns are filled from the relationship data. Any other column
            // is read from the target's Sitecore item and left empty when the item or the field is
            // missing.
            foreach (string fieldName in relationshipFieldNames)
            {
                if (fieldName.Equals("TargetItemType", StringComparison.OrdinalIgnoreCase))
                {
                    responseItem[fieldName] = TargetItemType;
                }
                else if (fieldName.Equals("TargetCatalogDisplayName", StringComparison.OrdinalIgnoreCase))
                {
                    string displayName = string.Empty;
                    if (targetCatalog != null)
                    {
                        displayName = targetCatalog.DisplayName;
                    }

                    responseItem[fieldName] = displayName;
                }
                else if (fieldName.Equals("RelationshipName", StringComparison.OrdinalIgnoreCase))
                {
                    responseItem[fieldName] = relationshipInfo.RelationshipName;
                }
                else if (fieldName.Equals("RelationshipDescription", StringComparison.OrdinalIgnoreCase))
                {
                    responseItem[fieldName] = relationshipInfo.RelationshipDescription;
                }
                else if (fieldName.Equals("IsReciprocal", StringComparison.OrdinalIgnoreCase))
                {
                    // The row shows "Two-way" only when the relationship description is not null
                    // and IsReciprocal is set. In every other case it shows "One-way".
                    if (!relationshipInfo.IsRelationshipDescriptionNull() && relationshipInfo.IsReciprocal)
                    {
                        responseItem[fieldName] = TranslatedTwoWay;
                    }
                    else
                    {
                        responseItem[fieldName] = TranslatedOneWay;
                    }
                }
                else if (fieldName.Equals(NameID))
                {
                    responseItem[fieldName] = sitecoreItem.Name;
                }
                else if (!responseItem.ContainsKey(fieldName))
                {
                    string fieldValue = string.Empty;
                    if (sitecoreItem != null)
                    {
                        Field field = sitecoreItem.Fields[fieldName];
                        if (field != null)
                        {
                            fieldValue = field.Value;
                        }
                    }

                    responseItem[fieldName] = fieldValue;
                }
            }

            // Security is derived from the source item whose relationships are being listed,
            // because its materialized state decides whether descriptions can be edited.
            responseItem.Add("_Security", this.BuildResponseItemSecurity(sourceItem));
            responseItem.Add("SupportsRequestedLanguage", true);

            string targetItemId = string.Empty;

            if (sitecoreItem != null)
            {
                // The target id is sent without braces ("D" format) and stays empty when the
                // target item was not found.
                targetItemId = sitecoreItem.ID.Guid.ToString("D");
            }

            responseItem["targetItemId"] = targetItemId;
            // The row id joins the relationship name, the catalog name without spaces and the
            // target id. For example, "CrossSell", "Spring Items" and id T give
            // "CrossSell_SpringItems_T". The id stays unique across catalogs and relationship
            // types.
            responseItem["itemId"] = relationshipInfo.RelationshipName + "_" + targetCatalog.Name.Replace(" ", string.Empty) + "_" + targetItemId;

            // The raw Commerce rank is returned. GetRelationships uses it to renumber or sort the
            // rows.
            responseItem["Rank"] = relationshipInfo.Rank;

            return responseItem;
        }

        /// <summary>
        /// Builds the response item security.
        /// </summary>
        /// <param name="sourceItem">The item in the workspace being queried.</param>
        /// <returns>A dictionary containing the security for the item.</returns>
        private object BuildResponseItemSecurity(Item sourceItem)
        {
            // Relationship rows expose a security entry only for "RelationshipDescription". It is
            // always alterable, and editable only when the source item is not in a materialized
            // catalog.
            Assert.IsNotNull(sourceItem, "sourceItem cannot be null.");

            bool isInMaterialCatalog = this.InMaterializedCatalog(sourceItem);
            return new Dictionary<string, object> { { "RelationshipDescription", new { Alterable = true, Editable = !isInMaterialCatalog } } };
        }

        /// <summary>
        /// Builds the response item security.
        /// </summary>
        /// <param name="item">The item to build the response for.</param>
        /// <param name="fieldNames">The field names to add.</param>
        /// <returns>A dictionary which represents the item.</returns>
        private object BuildResponseItemSecurity(Item item, List<string> fieldNames)
        {
            // Builds per-column security for a grid row. "Id" is never editable. Alterable follows
            // read access: template read rights for "Name" and the field's CanRead for other
            // columns. Columns whose field is missing from the item get no entry.
            Assert.IsNotNull(item, "item");
            Assert.IsNotNull(fieldNames, "fieldNames");

            Dictionary<string, object> itemDictionary = new Dictionary<string, object>();
            bool inMaterializedCatalog = this.InMaterializedCatalog(item);
            itemDictionary.Add("Id", new { Alterable = true, Editable = false });

            // For an item in a materialized catalog, every column is read-only, whatever the
            // user's write rights.
            if (inMaterializedCatalog)
            {
                foreach (string fieldName in fieldNames)
                {
                    if (fieldName.Equals("Name", StringComparison.OrdinalIgnoreCase))
                    {
                        var user = Sitecore.Security.Accounts.User.Current;
                        bool canRead = item.Template.InnerItem.Security.CanRead(user);
                        itemDictionary.Add(fieldName, new { Alterable = canRead, Editable = false });
                    }
                    else
                    {
                        Field field = item.Fields[fieldName];
                        if (field != null && !itemDictionary.ContainsKey(fieldName))
                        {
                            itemDictionary.Add(fieldName, new { Alterable = field.CanRead, Editable = false });
                        }
                    }
                }
            }
            else
            {
                foreach (string fieldName in fieldNames)
                {
                    // The name column is never editable in the grid, even outside materialized
                    // catalogs.
                    if (fieldName.Equals("Name", StringComparison.OrdinalIgnoreCase))
                    {
                        var user = Sitecore.Security.Accounts.User.Current;
                        bool canWrite = item.Template.InnerItem.Security.CanRename(user);
                        bool canRead = item.Template.InnerItem.Security.CanRead(user);
                        itemDictionary.Add(fieldName, new { Alterable = canRead, Editable = false });
                    }
                    else
                    {
                        Field field = item.Fields[fieldName];
                        if (field != null && !itemDictionary.ContainsKey(fieldName))
                        {
                            // Outside materialized catalogs, editability is decided by
                            // IsWriteable, which also blocks fields managed by an external
                            // Commerce system.
                            itemDictionary.Add(fieldName, new { Alterable = field.CanRead, Editable = this.IsWriteable(field) });
                        }
                    }
                }
            }

            return itemDictionary;
        }

        /// <summary>
        /// Builds the column response item.
        /// </summary>
        /// <param name="column">The column to build the response for.</param>
        /// <returns>An anonymous object which represents the column.</returns>
        private object BuildColumnResponseItem(dynamic column)
        {
            // Maps a column produced by SlickGridColumnBuilder to the grid's column shape. The
            // display name repeats the name, the editor becomes "format", and every column gets a
            // fixed width of 200.
            var id = column.id;
            var name = column.name;
            var displayName = column.name;
            var field = column.field;

            int width = 200;
            var format = column.editor;
            var source = column.source;
            var formatter = column.formatter;
            var isShared = column.isShared;
            return new { id, name, displayName, field, width, format, source, formatter, isShared };
        }

        /// <summary>
        /// Build the fixed list of columns that need to be added when users wants to view relationships.
        /// </summary>
        /// <returns>List of columns</returns>
        private List<object> BuildRelationshipColumns()
        {
            // The fixed leading columns of relationship grids. Their field values are the keys
            // that BuildRelationshipResponseItem fills. Only the reciprocity and relationship name
            // columns are editable, through combo editors fed by the option lists.
            List<object> isReciprocalOptions = this.BuildIsReciprocalOptions();
            List<object> relationshipOptions = this.BuildRelationshipOptions();

            return new List<object>
                           {
                               new { id = "Name", name = Translate.Text("Name"), displayName = Translate.Text("Name"), field = NameID, width = 200, source = string.Empty },
                               new { id = "IsReciprocal", name = Translate.Text("One-way/Two-way"), displayName = Translate.Text("One-way/Two-way"), field = "IsReciprocal", width = 200, source = isReciprocalOptions, format = "Slick.Sitecore.Editors.Combo", editable = true },
                               new { id = "RelationshipName", name = Translate.Text("Relationship Name"), displayName = Translate.Text("Relationship Name"), field = "RelationshipName", width = 200, source = relationshipOptions, format = "Slick.Sitecore.Editors.Combo", editable = true },
                               new { id = "__Display name", name = Translate.Text("Display Name"), displayName = Translate.Text("Display Name"), field = "__Display name", width = 200, source = string.Empty },
                               new { id = "TargetCatalogDisplayName", name = Translate.Text("Catalog Name"), displayName = Translate.Text("Catalog Name"), field = "TargetCatalogDisplayName", width = 200, source = string.Empty },
                               new { id = "TargetItemType", name = Translate.Text("Type"), displayName = Translate.Text("Type"), field = "TargetItemType", width = 200, source = string.Empty },
                               new { id = "RelationshipDescription", name = Translate.Text("Description"), displayName = Translate.Text("Description"), field = "RelationshipDescription", width = 200, source = "Slick.Sitecore.Editors.RelationshipDescription" }
                           };
        }

        /// <summary>
        /// Build the list of options for what kind of relationships there can be.
        /// </summary>
        /// <returns>List of options</returns>
        private List<object> BuildRelationshipOptions()
        {
            var options = new List<object>();
            // Relationship types are the children of a fixed configuration item in
            // Context.Database. Each option shows the child's "Id" field as text and its display
            // name, and uses the child's name as its value. When the item is missing, the list is
            // empty.
            Item relationshipListItem = Sitecore.Context.Database.GetItem(Sitecore.Data.ID.Parse("{928DA184-C8FA-4AFA-9C1A-96982B636DDC}"));
            if ((relationshipListItem != null) && (relationshipListItem.Children != null))
            {
                foreach (Item relationship in relationshipListItem.Children)
                {
                    dynamic option = new { text = relationship.Fields["Id"].Value, displayName = relationship.DisplayName, value = relationship.Name };
                    options.Add(option);
                }
            }

            return options;
        }

        /// <summary>
        /// Builds the list of options for one-way or two-way relationship options.
        /// </summary>
        /// <returns>A list of anonymous objects.</returns>
        private List<object> BuildIsReciprocalOptions()
        {
            // Two fixed options. Their values "One-Way" and "Two-Way" are matched
            // case-insensitively against "Two-way" when relationships are created.
            List<object> isReciprocalOptions = new List<object>();
            dynamic oneWayOption = new
            {
                text = "0",
                displayName = Translate.Text("One-way"),
                value = "One-Way"
            };

            dynamic twoWayOption = new
            {
                text = "1",
                displayName = Translate.Text("Two-way"),
                value = "Two-Way"
            };

            isReciprocalOptions.Add(oneWayOption);
            isReciprocalOptions.Add(twoWayOption);

            return isReciprocalOptions;
        }

        /// <summary>
        /// Gets the workspace contents user profile key.
        /// </summary>
        /// <returns>A <see cref="string"/>.</returns>
        private string GetWorkspaceContentsUserProfileKey()
        {
            // One key for the whole workspace contents, formatted from UserProfileKeyFormat with
            // fixed arguments. It does not vary by workspace name, so every workspace of a user
            // shares one item list.
            return string.Format(CultureInfo.InvariantCulture, Sitecore.Names.Constants.UserProfileKeyFormat, "MerchandisingManager", "WorkspaceContent");
        }

        /// <summary>
        /// Builds the workspace column key.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="entityType">The entity type.</param>
        /// <returns>A <see cref="string"/>.</returns>
        private string BuildWorkspaceColumnKey(string workspace, string entityType)
        {
            // Column settings are keyed per workspace and entity type through a
            // "{workspace}-{entityType}" suffix. For example, workspace "Default" and entity type
            // "Product" give "Default-Product".
            return string.Format(CultureInfo.InvariantCulture, Sitecore.Names.Constants.UserProfileKeyFormat, "MerchandisingManager", string.Format(CultureInfo.InvariantCulture, "{0}-{1}", workspace, entityType));
        }

        /// <summary>
        /// Determines whether the item list is delimited in the correct format and nothing was malfored.
        /// </summary>
        /// <param name="delimitedList">The delimited list.</param>
        /// <returns>A <see cref="bool"/> value indicating whether the item list is delimited in the correct format.</returns>
        private bool IsDelimitedItemListLengthValid(string delimitedList)
        {
            // Checks only the length pattern of a '|'-separated list: one 38-character entry, or
            // more entries of 38 characters each separated by one character. For example, length
            // 77 gives (77 - 38) % 39 = 0 and is accepted, while 76 is rejected. Null or empty
            // input is rejected.
            if (string.IsNullOrEmpty(delimitedList))
            {
                return false;
            }

            if (delimitedList.Length <= 38)
            {
                return delimitedList.Length == 38;
            }

            return (delimitedList.Length - 38) % 39 == 0;
        }

        /// <summary>
        /// Gets the default column information for an entity type.
        /// </summary>
        /// <param name="entityType">The entity type.</param>
        /// <returns>A <see cref="string"/> containing the column information for the default columns.</returns>
        private string GetDefaultColumnInfo(string entityType)
        {
            // Matches the entity type exactly and case-sensitively. "Relationship" and any other
            // type get null, which is passed on to SlickGridColumnBuilder as the column string.
            if (entityType.Equals("Product"))
            {
                return DefaultProductColumns;
            }

            if (entityType.Equals("Category"))
            {
                return DefaultCategoryColumns;
            }

            if (entityType.Equals("Variant"))
            {
                return DefaultVariantColumns;
            }

            return null;
        }

        /// <summary>
        /// Gets the workspace columns internal.
        /// </summary>
        /// <param name="workspaceName">Name of the workspace.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="controllerFolder">The controller folder.</param>
        /// <returns>A <see cref="IEnumerable{object}"/> with the workspace columns.</returns>
        /// <exception cref="System.InvalidOperationException">
        /// The Workspace name is a required parameter.
        /// or
        /// The Entity type is a required parameter.
        /// or
        /// The Control Folder is a required parameter.
        /// </exception>
        private IEnumerable<object> GetWorkspaceColumnsInternal(string workspaceName, string entityType, string controllerFolder)
        {
            // check for errors
            if (string.IsNullOrWhiteSpace(workspaceName))
            {
                // All three parameters are required. Callers that read them from the form surface
                // these exceptions directly to the client.
                throw new InvalidOperationException(Translate.Text("The Workspace name is a required parameter."));
            }

            if (string.IsNullOrWhiteSpace(entityType))
            {
                throw new InvalidOperationException(Translate.Text("The Entity type is a required parameter."));
            }

            if (string.IsNullOrWhiteSpace(controllerFolder))
            {
                throw new InvalidOperationException(Translate.Text("The Control Folder is a required parameter."));
            }

            // load the user profile for the current workspace
            string key = this.BuildWorkspaceColumnKey(workspaceName, entityType);
            // Saved columns take precedence. Built-in defaults are used only when nothing
            // non-blank is stored for this workspace and entity type.
            string workspaceColumns = Context.User.Profile.GetCustomProperty(key);

            // The slick grid builder creates the fields necessary for the json response based on what it sees in the 
            // stored column strings. the string delimits the colunns as well as tell whether the column is collapsed or not.
            var builder = new SlickGridColumnBuilder();
            if (string.IsNullOrWhiteSpace(workspaceColumns))
            {
                workspaceColumns = GetDefaultColumnInfo(entityType);
            }

            // SlickGridColumnBuilder expands the column string using the control folder and the
            // requested language. Each result is mapped through BuildColumnResponseItem lazily.
            var responseItems = builder.BuildColumns(workspaceColumns, controllerFolder, GetRequestedLanguageName()).Select(i => this.BuildColumnResponseItem(i));

            // Relationship grids always get the fixed relationship columns first, followed by any
            // configured columns, and the combined list is materialised.
            if (entityType.Equals("Relationship"))
            {
                var output =
                    BuildRelationshipColumns().Concat(responseItems).ToList();

                return output;
            }

            return responseItems;
        }

        /// <summary>
        /// Gets the workspace column field names.
        /// </summary>
        /// <param name="workspaceName">The workspace name.</param>
        /// <param name="itemType">The entity type.</param>
        /// <param name="controlFolder">The control folder.</param>
        /// <returns>A list of strings.</returns>
        private List<string> GetWorkspaceColumnFieldNames(string workspaceName, string itemType, string controlFolder)
        {
            // Returns the "field" value of each column in display order, which is the list of keys
            // that the row builders fill. For example, the relationship set starts with NameID,
            // "IsReciprocal" and "RelationshipName". When there are no columns the result is null,
            // not an empty list.
            Assert.IsNotNullOrEmpty(itemType, "entityType");
            var workspaceColumns = this.GetWorkspaceColumnsInternal(workspaceName, itemType, controlFolder);

            if (workspaceColumns.Any())
            {
                return workspaceColumns.Select(c => (string)((dynamic)c).field).ToList();
            }

            return null;
        }

        /// <summary>
        /// Builds the catalog language result item.
        /// </summary>
        /// <param name="languageName">The language name.</param>
        /// <returns>A dictionary with query response output.</returns>
        private object BuildCatalogLanguageResultItem(string languageName)
        {
            // Builds one language row from a culture name using the user-overridable CultureInfo.
            // For example, "en-US" gives the itemId "1033", the native name "English (United
            // States)", and a display name in the current UI culture. An unknown culture name
            // makes the CultureInfo constructor throw.
            Assert.IsNotNullOrEmpty(languageName, "languageName");

            Dictionary<string, object> item = new Dictionary<string, object>();
            CultureInfo culture = new CultureInfo(languageName, true);
            item.Add("itemId", System.Convert.ToString(culture.LCID, CultureInfo.InvariantCulture));
            item.Add("language", languageName);
            item.Add("culture", culture.NativeName);
            item.Add("displayName", culture.DisplayName);

            return item;
        }
    }
}
