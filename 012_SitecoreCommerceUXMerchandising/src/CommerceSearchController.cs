/*
 * Serves JSON endpoints for a merchandising UI that browses and searches commerce catalog data:
 * catalogs, catalog sets, categories, products, variants and relationships. Most actions read
 * their inputs from the posted form (id, itemType, searchTerm, sorting, pageIndex, pageSize,
 * fields, facets, exclusions, clickPath, target). They then build a LINQ query against one
 * commerce search index, filtered by item type and usually by the requested language, and apply
 * facet options through the commerce search manager. Results are sorted and paged either in memory
 * by SortAndPageSearchResults or by options handed to the search manager. CreateResult then turns
 * each hit into a dictionary of the requested fields plus toolsIcon, $icon and clickPath. Facet
 * configuration is read from content items, and the facet values found are matched back to that
 * configuration before everything is returned in a QueryResponse.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Web;
    using System.Web.Mvc;

    using CommerceServer.Core.Catalog;

    using Models;

    using Sitecore.Commerce.Connect.CommerceServer;
    using Sitecore.Commerce.Connect.CommerceServer.Catalog;
    using Sitecore.Commerce.Connect.CommerceServer.Catalog.Fields;
    using Sitecore.Commerce.Connect.CommerceServer.Search;
    using Sitecore.Commerce.Connect.CommerceServer.Search.Models;

    using Sitecore.ContentSearch;
    using Sitecore.ContentSearch.Linq;
    using Sitecore.ContentSearch.Security;
    using Sitecore.ContentSearch.SearchTypes;
    using Sitecore.Data;
    using Sitecore.Data.Fields;
    using Sitecore.Data.Items;
    using Sitecore.Data.Managers;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Web;

    /// <summary>
    /// Every public action returns a JsonResult built from form values read through
    /// WebUtil.GetFormValue; only GetItem and GetCommerceItemsByName also take method arguments.
    /// Json(object) in ASP.NET MVC uses the default JsonRequestBehavior.DenyGet, so these actions
    /// answer POST requests unless something outside this class changes that.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Multiple classes related to Sitecore Commerce search.")]
    public class CommerceSearchController : BaseController
    {
        #region Instance Fields
        /// <summary>
        /// The default list of fields to return for a search result item.
        /// </summary>
        private static readonly string[] DefaultFieldNames = { "itemid", "name", "catalogname", "commercesearchitemtype", "_displayname" };

        /// <summary>
        /// The name of the index used to search products.
        /// </summary>
        private static string commerceProductsIndex = "commerce_products_master_index";
        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the item with the specified identifier.
        /// </summary>
        /// <param name="id">The item ID.</param>
        /// <param name="language">The language.</param>
        public JsonResult GetItem(string id, string language)
        {
            // A null, empty or whitespace language falls back to the language the request carries.
            // Only an explicit value goes through the culture-to-language mapping, so the caller
            // may pass a culture name such as en-US.
            if (string.IsNullOrWhiteSpace(language))
            {
                language = GetRequestedLanguageName();
            }
            else
            {
                // Map the calling language to a language that Sitecore can resolve.
                language = CommerceUtility.ConvertCultureToLanguage(language);
            }

            // Both parses happen before any lookup, so id must be a string Sitecore can parse as
            // an ID. The item is read from the content database in the parsed language, so
            // language-specific fields and DisplayName reflect that version.
            var langItem = global::Sitecore.Globalization.Language.Parse(language);
            var item = global::Sitecore.Context.ContentDatabase.GetItem(global::Sitecore.Data.ID.Parse(id), langItem);
            if (item != null)
            {
                // Field values are returned as raw strings. Only CatalogName is also turned into a
                // display name, and that display name is resolved for the language chosen above.
                var catalogName = item["CatalogName"];
                var catalogDisplayName = BaseController.GetCatalogDisplayName(item["CatalogName"], language);
                var defaultLanguage = item["DefaultLanguage"];
                // staticUrl is the item's full path in the content tree, not a web URL.
                var staticUrl = item.Paths.FullPath;
                // Images and Variant_Images are passed through as raw field values;
                // GetToolsIconForItem treats the same kind of value as a pipe-delimited list.
                var images = item["Images"];
                var displayName = item.DisplayName;
                var itemName = item.Name;
                var primaryParentCategory = item["PrimaryParentCategory"];
                var includedCatalogs = item["IncludedCatalogs"];
                var variantImages = item["Variant_Images"];
                var alt = item["Alt"];
                var currency = item["Currency"];
                // isCatalog is true for both base catalogs and virtual catalogs.
                bool isCatalog = CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate) || CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate);
                // The template checks are independent of each other. An item derived from several
                // commerce templates reports several flags as true, and an item derived from none
                // reports all four as false.
                bool isProduct = CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate);
                bool isCategory = CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate);
                bool isVariant = CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate);

                // The anonymous object's property names become the JSON keys. The catalog flag is
                // emitted under the key isId, and updatedDate is the raw __Updated field string
                // with no date formatting.
                return this.Json(new
                {
                    catalogName,
                    catalogDisplayName,
                    defaultLanguage,
                    staticUrl,
                    images,
                    displayName,
                    itemName,
                    primaryParentCategory,
                    includedCatalogs,
                    variantImages,
                    alt,
                    currency,
                    isId = isCatalog,
                    isProduct,
                    isCategory,
                    isVariant,
                    updatedDate = item["__Updated"],
                    InMaterializedCatalog = this.InMaterializedCatalog(item)
                });
            }

            // A missing item yields a JSON null body rather than the empty QueryResponse that the
            // search actions return.
            return this.Json(null);
        }

        /// <summary>
        /// Gets the items whose identifiers are listed, pipe-delimited, in the request.
        /// </summary>
        public JsonResult GetItems()
        {
            // itemIds is a pipe-delimited list. Each entry goes straight to
            // Database.GetItem(string), so entries may be IDs or item paths, and entries that
            // resolve to nothing are dropped without any error.
            string idString = WebUtil.GetFormValue("itemIds");
            List<Item> resultSet = new List<global::Sitecore.Data.Items.Item>();

            // Empty or whitespace input returns an empty JSON array, not a QueryResponse, so this
            // action has no totals or facets in either case.
            if (string.IsNullOrWhiteSpace(idString))
            {
                return this.Json(resultSet);
            }

            char[] delimiters = { '|' };
            // Split keeps empty entries. For example, "{A}||{B}" gives three strings, so a doubled
            // pipe only adds one extra lookup.
            var ids = idString.Split(delimiters);
            Database db = global::Sitecore.Context.ContentDatabase;

            // Items are looked up one at a time in list order, so the output keeps the order of
            // itemIds minus any entries that were not found.
            foreach (var fullyQualifiedId in ids)
            {
                Item item = db.GetItem(fullyQualifiedId);
                if (item != null)
                {
                    resultSet.Add(item);
                }
            }

            // A missing field becomes an empty string rather than null. The same itemType form
            // value drives toolsIcon and clickPath for every item, and the catalog display name
            // uses the request language. The query is deferred, so the projection runs when the
            // JSON result is serialized.
            var formattedResultSet = from i in resultSet
                                     select new
                                                  {
                                                      itemid = i.ID.ToString(),
                                                      name = i.Name,
                                                      displayname = i.DisplayName,
                                                      catalogname = i.Fields["CatalogName"] == null ? string.Empty : i.Fields["CatalogName"].Value,
                                                      catalogdisplayname = i.Fields["CatalogName"] == null ? string.Empty : BaseController.GetCatalogDisplayName(i.Fields["CatalogName"].Value, this.GetRequestedLanguageName()),
                                                      alt = i.Fields["Alt"] == null ? string.Empty : i.Fields["Alt"].Value,
                                                      description = i.Fields["Description"] == null ? string.Empty : i.Fields["Description"].Value,
                                                      toolsIcon = this.GetToolsIconForItem(i, this.GetRequestedSearchItemType()),
                                                      clickPath = this.GetClickPath(i.ID, this.GetRequestedSearchItemType()),
                                                      listPrice = i.Fields["listprice"] == null ? string.Empty : i.Fields["listprice"].Value
                                                  };

            // The response is a bare array of row objects, not a QueryResponse, so callers get no
            // total count.
            return this.Json(formattedResultSet);
        }

        /// <summary>
        /// Gets the base catalogs.
        /// </summary>
        /// <returns>
        /// All base catalogs matching the specified search criteria.
        /// </returns>
        public JsonResult GetCatalogs()
        {
            // An empty type tells GetCatalogSearchResults to include both base and virtual
            // catalogs in one list.
            return this.GetCatalogSearchResults(string.Empty);
        }

        /// <summary>
        /// Gets the base catalogs.
        /// </summary>
        /// <returns>
        /// All base catalogs matching the specified search criteria.
        /// </returns>
        public JsonResult GetBaseCatalogs()
        {
            // Only index documents whose CommerceSearchItemType is exactly Catalog are returned.
            return this.GetCatalogSearchResults("Catalog");
        }

        /// <summary>
        /// Gets the virtual catalogs.
        /// </summary>
        /// <returns>
        /// All virtual catalogs matching the specified search criteria.
        /// </returns>
        public JsonResult GetVirtualCatalogs()
        {
            // Only index documents whose CommerceSearchItemType is exactly VirtualCatalog are
            // returned.
            return this.GetCatalogSearchResults("VirtualCatalog");
        }

        /// <summary>
        /// Gets the catalog sets.
        /// </summary>
        /// <returns>
        /// All virtual catalogs matching the specified search criteria.
        /// </returns>
        public JsonResult GetCatalogSets()
        {
            // Unlike the other catalog lists, catalog sets are neither filtered by language nor
            // given facets. Every matching index document is counted and then sorted and paged in
            // memory.
            var searchIndex = GetSearchIndex();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // The content search LINQ provider translates the Where clause into an index
                // query; nothing is fetched until the query is enumerated.
                var queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>().Where(item => item.CommerceSearchItemType == "CatalogSet");
                int totalItemCount;
                // SortAndPageSearchResults takes IEnumerable, so Count, Any, OrderBy, Skip and
                // Take run as LINQ to Objects over every hit rather than in the index. The query
                // is enumerated once to count, once for Any, and again when ToArray builds the
                // page.
                var resultSet = this.SortAndPageSearchResults(queryResults, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the categories.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Multiple classes related to Sitecore Commerce search.")]
        public JsonResult GetCategories()
        {
            // A blank id returns the empty response. Otherwise the id is converted with new ID and
            // used as an ancestor filter below.
            var categoryId = this.GetRequestedCommerceId();
            if (string.IsNullOrWhiteSpace(categoryId))
            {
                return this.GetEmptyJsonResponse();
            }

            var categoryItemId = new ID(categoryId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            // The lower-case type string selects the category facet configuration in
            // GetFacetsForSearchItemType, which compares type names case-insensitively.
            var requestedSearchItemType = "category";
            var commerceSearchManager = this.GetSearchManager();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var firstLevelCategories =
                    searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Category").Where(item => item.Language == requestedLanguage);

                // Dynamic categories are excluded by template id. A category is kept only when its
                // CommerceAncestorIds contains the requested id.
                firstLevelCategories =
                    firstLevelCategories.Where(item => item.TemplateId != CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate).Where(item => item.CommerceAncestorIds.Contains(categoryItemId)); ////Filters Dynamic Category

                // Navigation facets (true) are used. Any requested facet values from the form are
                // merged into the configured facets before AddSearchOptionsToQuery applies the
                // options to the query.
                var well_known_options = new CommerceSearchOptions();
                this.UpdateSearchOptionsWithFacets(well_known_options, requestedSearchItemType, true);
                firstLevelCategories = commerceSearchManager.AddSearchOptionsToQuery(firstLevelCategories, well_known_options);

                // exclusions is a pipe-delimited list of IDs. Because the exclusion is just one
                // more Where on the same queryable, it applies both to the facet query and to the
                // listing below.
                string exclusions = WebUtil.GetFormValue("exclusions");
                if (!string.IsNullOrWhiteSpace(exclusions))
                {
                    var exclusionList = this.CreateIDsFromDelimitedList(exclusions);
                    if (exclusionList.Count > 0)
                    {
                        // A HashSet gives the lambda a single collection to test each ItemId
                        // against, whatever the number of excluded ids.
                        var exclusionLookup = new HashSet<ID>(exclusionList);
                        firstLevelCategories =
                            firstLevelCategories.Where(item => !exclusionLookup.Contains(item.ItemId));
                    }
                }

                // GetResults runs the query once to obtain the facet results. The listing below
                // enumerates the query again separately, so facets and items come from separate
                // executions of the same query.
                SearchResults<CommerceBaseCatalogSearchResultItem> returnedResults =
                    firstLevelCategories.GetResults();
                // Only facets that appear in the configured list and have at least one found value
                // are returned.
                var facets = this.GetSearchFacetValues(well_known_options.FacetFields, returnedResults.Facets);
                int totalItemCount;
                // Sorting and paging here happen in memory over every hit, and totalItemCount is
                // the full hit count before paging. For example, 25 hits with pageIndex 1 and
                // pageSize 10 return items 11 to 20 with a total of 25.
                var resultSet =
                    this.SortAndPageSearchResults(firstLevelCategories, out totalItemCount)
                        .Select(item => this.CreateResult(item))
                        .ToArray();

                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the root categories.
        /// </summary>
        public JsonResult GetRootCategories()
        {
            // A blank id returns the empty response. Otherwise the id is resolved to a content
            // item, and that item's catalogName field supplies the catalog filter.
            string commerceId = this.GetRequestedCommerceId();

            if (string.IsNullOrWhiteSpace(commerceId))
            {
                return this.GetEmptyJsonResponse();
            }

            // When no content item has the id, catalogName is null and the query compares
            // CatalogName against null.
            string catalogName = this.GetCatalogNameBySitecoreId(commerceId);

            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            var commerceSearchManager = this.GetSearchManager();
            var requestedSearchItemType = "category";

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Besides type, language and catalog, a category is kept only when its raw
                // commerceancestorids index field equals the fixed string literal, and dynamic
                // categories are left out by template.
                var categories = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Category")
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.CatalogName == catalogName)
                        .Where(item => item.TemplateId != CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate) ////Filters Dynamic Category
                        .Where(item => item["commerceancestorids"] == "00000000000000000000000000000000");

                // The category navigation facets are applied in the same way as in GetCategories,
                // with requested values merged in.
                var well_known_options = new CommerceSearchOptions();
                this.UpdateSearchOptionsWithFacets(well_known_options, requestedSearchItemType, true);
                categories = commerceSearchManager.AddSearchOptionsToQuery(categories, well_known_options);

                SearchResults<CommerceBaseCatalogSearchResultItem> returnedResults = categories.GetResults();
                var facets = this.GetSearchFacetValues(well_known_options.FacetFields, returnedResults.Facets);
                int totalItemCount;
                // Paging and sorting happen in memory here, as in GetCategories; the total is
                // counted before paging.
                var resultSet = this.SortAndPageSearchResults(categories, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();

                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);
                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets products from the specified catalog that do not have parent categories.
        /// </summary>
        /// <returns>All root level products matching the specified criteria.</returns>
        public JsonResult GetRootProducts()
        {
            // Unlike the category actions, this one hands paging and sorting to the search manager
            // through CommerceSearchOptions instead of doing them in memory.
            string commerceId = this.GetRequestedCommerceId();

            if (string.IsNullOrWhiteSpace(commerceId))
            {
                return this.GetEmptyJsonResponse();
            }

            // The catalog name comes from the content item's catalogName field and is null when
            // the item is not found.
            var catalogName = this.GetCatalogNameBySitecoreId(commerceId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            var commerceSearchManager = this.GetSearchManager();
            var requestedSearchItemType = "product";

            // Get sorting & paging properties from request
            var pageIndex = 0;
            // Both values are overwritten by the out call, which yields 0 for any value that is
            // missing or not an integer.
            var pageSize = 0;
            var sortDirection = this.GetRequestedSortDirection();
            var sortProperty = this.GetRequestedSortProperty();
            this.GetRequestPagingValues(out pageIndex, out pageSize);

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Products are kept only when their raw commerceancestorids field equals the fixed
                // literal, the same test GetRootCategories uses for categories.
                var products =
                    searchContext.GetQueryable<CommerceProductSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Product")
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.CatalogName == catalogName)
                        .Where(item => item["commerceancestorids"] == "00000000000000000000000000000000");

                // Page size, page index, sort field and direction all go into the options object,
                // so AddSearchOptionsToQuery applies them to the query itself.
                var well_known_options = new CommerceSearchOptions();
                well_known_options.NumberOfItemsToReturn = pageSize;
                well_known_options.StartPageIndex = pageIndex;
                well_known_options.SortField = sortProperty;
                well_known_options.SortDirection = sortDirection;
                this.UpdateSearchOptionsWithFacets(well_known_options, requestedSearchItemType, true);
                products = commerceSearchManager.AddSearchOptionsToQuery(products, well_known_options);

                // GetResults gives both the facet results and TotalSearchResults for the
                // options-laden query.
                SearchResults<CommerceProductSearchResultItem> returnedResults =
                    products.GetResults();
                var facets = this.GetSearchFacetValues(well_known_options.FacetFields, returnedResults.Facets);
                // TotalSearchResults is the engine's total hit count, which the response reports
                // as the total even though only one page of items is returned.
                var totalItemCount = returnedResults.TotalSearchResults;
                // The items come from enumerating the same options-laden query again. No in-memory
                // paging takes place, so the page size is whatever the options applied.
                var resultSet = products.Select(item => this.CreateResult(item)).ToArray();

                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets products for the specified catalog and category ID.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Multiple classes related to Sitecore Commerce search.")]
        public JsonResult GetCategoryProducts()
        {
            // A blank id returns the empty response. Otherwise the id is converted with new ID and
            // matched against each product's CommerceAncestorIds.
            var categoryId = this.GetRequestedCommerceId();
            if (string.IsNullOrWhiteSpace(categoryId))
            {
                return this.GetEmptyJsonResponse();
            }

            var categoryItemId = new ID(categoryId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            var commerceSearchManager = this.GetSearchManager();
            var requestedSearchItemType = "product";

            // Get sorting & paging properties from request
            var pageIndex = 0;
            // Both paging values are reset by GetRequestPagingValues. Sort and paging then go into
            // the options, as in GetRootProducts.
            var pageSize = 0;
            var sortDirection = this.GetRequestedSortDirection();
            var sortProperty = this.GetRequestedSortProperty();
            this.GetRequestPagingValues(out pageIndex, out pageSize);

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // A product is listed when its ancestor ids include the requested category, so no
                // catalog-name filter is needed.
                var products =
                    searchContext.GetQueryable<CommerceProductSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Product")
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.CommerceAncestorIds.Contains(categoryItemId));

                var options = new CommerceSearchOptions();
                options.SortField = sortProperty;
                options.SortDirection = sortDirection;
                options.NumberOfItemsToReturn = pageSize;
                options.StartPageIndex = pageIndex;
                // The product navigation facets are configured, and any requested facet values are
                // merged into them.
                this.UpdateSearchOptionsWithFacets(options, requestedSearchItemType, true);
                products = commerceSearchManager.AddSearchOptionsToQuery(products, options);

                // Exclusions are appended after AddSearchOptionsToQuery, as one more Where on the
                // queryable it returned, so they affect both the facet results and the items.
                string exclusions = WebUtil.GetFormValue("exclusions");
                if (!string.IsNullOrWhiteSpace(exclusions))
                {
                    var exclusionList = this.CreateIDsFromDelimitedList(exclusions);
                    if (exclusionList.Count > 0)
                    {
                        var exclusionLookup = new HashSet<ID>(exclusionList);
                        products =
                            products.Where(item => !exclusionLookup.Contains(item.ItemId));
                    }
                }

                SearchResults<CommerceProductSearchResultItem> returnedResults =
                    products.GetResults();
                var facets = this.GetSearchFacetValues(options.FacetFields, returnedResults.Facets);
                // The total comes from the engine's hit count for the filtered query, including
                // the exclusions.
                var totalItemCount = returnedResults.TotalSearchResults;
                // The returned items are the page selected by the options; each is shaped by
                // CreateResult.
                var resultSet = products.Select(item => this.CreateResult(item)).ToArray();

                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the variants of the specified product.
        /// </summary>
        public JsonResult GetProductVariants()
        {
            // Variants are not read from the index. The product is found in the index for the
            // requested language, and then the children of its content item are taken as the
            // variants.
            var productId = this.GetRequestedCommerceId();
            if (string.IsNullOrWhiteSpace(productId))
            {
                return this.GetEmptyJsonResponse();
            }

            // The id is converted with new ID so that it can be compared with the ItemId of the
            // indexed product.
            var commerceItemId = new ID(productId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var products = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                    .Where(item => item.CommerceSearchItemType == "Product")
                    .Where(item => item.Language == requestedLanguage);

                // Only the document with this exact ItemId, typed as Product and in the requested
                // language, can match.
                products = products.Where(item => item.ItemId == commerceItemId);

                // make sure the product exists
                if (!products.Any())
                {
                    // A missing product document in that language yields the empty response.
                    return this.GetEmptyJsonResponse();
                }

                // make sure the product has variants
                var productItem = ((SearchResultItem)products.First()).GetItem();
                // A product with no child items yields the empty response. Otherwise every child
                // is listed, whatever its template.
                if (!productItem.HasChildren)
                {
                    return this.GetEmptyJsonResponse();
                }

                int totalItemCount;
                // The children are sorted and paged in memory by SortAndPageVariantItemResults,
                // which maps sort names to variant field names and sorts ListPrice numerically.
                var resultSetPreSort = productItem.Children;
                var resultSet = this.SortAndPageVariantItemResults(resultSetPreSort, out totalItemCount).Select(item => this.CreateVariantResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the content search results for the specified term.
        /// </summary>
        public JsonResult GetContentSearchResults()
        {
            // The term is trimmed by GetRequestSearchTerm. A missing or blank term returns the
            // empty response.
            var searchTerm = this.GetRequestSearchTerm();
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                return this.GetEmptyJsonResponse();
            }

            // The search always uses the single commerce products index, filtered to the requested
            // language below.
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Setup query to return results; document order is determined by search engine and will not be predictable
                //      While most properties in Sitecore begin with "_", CatalogName and CommerceSearchItemType are the two
                //      exceptions so calling .AddFilterQuery(i => i.CommerceSearchItemType == searchItemType) fails.
                var queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                    .Where(item => item.Name.Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    item["_displayname"].Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                    item.Content.Contains(searchTerm))
                    .Where(item => item.CommerceSearchItemType == "Product" || item.CommerceSearchItemType == "Category")
                    .Where(item => item.TemplateId != CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate) ////Filters Dynamic Category
                    .Where(item => item.Language == requestedLanguage);

                // A hit matches when its Name or _displayname equals the term ignoring case, or
                // when its Content contains the term. Only products and non-dynamic categories in
                // the requested language are kept, and no facets are computed.
                int totalItemCount;
                // Paging and sorting happen in memory over every matching hit, and the total is
                // counted before paging.
                var resultSet = this.SortAndPageSearchResults(queryResults, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the content search results for the specified term.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public JsonResult GetContentSearchResultsForItemType()
        {
            // The product type, in any casing, is handed off to GetProductContentSearchResults,
            // which reads the same form values itself and pages through the search manager.
            var searchTerm = this.GetRequestSearchTerm();
            var itemType = this.GetRequestedSearchItemType();
            // catalogName narrows only the general branch below; the two catalog branches ignore
            // it.
            var catalogName = WebUtil.GetFormValue("catalogName");

            // Support searching by name for product instead of starting from product item.
            if (itemType.Equals("product", StringComparison.OrdinalIgnoreCase))
            {
                return this.GetProductContentSearchResults();
            }

            // Here exclusions is a single item ID, not a list. Every result sharing that item's
            // CatalogName is removed further down.
            var keyItemToRemove = WebUtil.GetFormValue("exclusions");
            if (string.IsNullOrWhiteSpace(itemType))
            {
                return this.GetEmptyJsonResponse();
            }

            var searchIndex = GetSearchIndex();
            var commerceSearchManager = this.GetSearchManager();
            var requestedLanguage = this.GetRequestedLanguageName();
            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Setup query to return results; document order is determined by search engine and will not be predictable
                //      While most properties in Sitecore begin with "_", CatalogName and CommerceSearchItemType are the two
                //      exceptions so calling .AddFilterQuery(i => i.CommerceSearchItemType == searchItemType) fails.
                IQueryable<CommerceBaseCatalogSearchResultItem> queryResults;
                // The catalog branches match the term only against CatalogName using Contains.
                // They apply neither the catalogName form filter nor the dynamic category
                // exclusion.
                if (itemType.Equals("catalog", StringComparison.OrdinalIgnoreCase))
                {
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Catalog")
                        .Where(item => item.Language == requestedLanguage);

                    if (!string.IsNullOrWhiteSpace(searchTerm))
                    {
                        queryResults = queryResults.Where(item => item.CatalogName.Contains(searchTerm));
                    }
                }
                else if (itemType.Equals("catalog|virtualCatalog", StringComparison.OrdinalIgnoreCase))
                {
                    // The combined value catalog|virtualCatalog is matched as one literal itemType
                    // string and returns both base and virtual catalogs.
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Catalog" || item.CommerceSearchItemType == "VirtualCatalog")
                        .Where(item => item.Language == requestedLanguage);

                    if (!string.IsNullOrWhiteSpace(searchTerm))
                    {
                        queryResults = queryResults.Where(item => item.CatalogName.Contains(searchTerm));
                    }
                }
                else
                {
                    // Any other itemType is used directly as the CommerceSearchItemType value, so
                    // the form value must match the indexed type string, for example Category.
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == itemType)
                        .Where(item => item.TemplateId != CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate) ////Filters Dynamic Category
                        .Where(item => item.Language == requestedLanguage);

                    // The catalog filter uses an exact match on CatalogName.
                    if (!string.IsNullOrWhiteSpace(catalogName))
                    {
                        queryResults = queryResults.Where(item => item.CatalogName == catalogName);
                    }

                    // The same term rule as GetContentSearchResults applies: an exact Name or
                    // _displayname match ignoring case, or a Content match.
                    if (!string.IsNullOrWhiteSpace(searchTerm))
                    {
                        queryResults =
                            queryResults.Where(
                                item =>
                                item.Name.Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                                item["_displayname"].Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                                item.Content.Contains(searchTerm));
                    }
                }

                ID idToRemove;
                // The exclusion applies only when the value parses as an ID and the item exists;
                // otherwise the query is left unchanged. For example, excluding an item from
                // catalog X removes every hit whose CatalogName is X.
                if (!string.IsNullOrWhiteSpace(keyItemToRemove) && ID.TryParse(keyItemToRemove, out idToRemove))
                {
                    Item item = Context.ContentDatabase.GetItem(idToRemove);
                    if (item != null)
                    {
                        // The excluded item is expected to carry a CatalogName field. Its value is
                        // copied into a local, so the lambda compares against a fixed string.
                        var excludedCatalogName = item.Fields["CatalogName"].Value;
                        queryResults =
                            queryResults.Where(
                                item1 => item1.CatalogName != excludedCatalogName);
                    }
                }

                var options = new CommerceSearchOptions();
                // Search facets (false) are chosen for the given itemType. An itemType outside the
                // supported list throws InvalidOperationException in GetFacetsForSearchItemType.
                this.UpdateSearchOptionsWithFacets(options, itemType, false);
                queryResults = commerceSearchManager.AddSearchOptionsToQuery(queryResults, options);
                SearchResults<CommerceBaseCatalogSearchResultItem> returnedResults = queryResults.GetResults();
                var facets = this.GetSearchFacetValues(options.FacetFields, returnedResults.Facets);
                int totalItemCount;
                // Paging happens in memory here, while GetProductContentSearchResults pages
                // through the search manager instead.
                var resultSet = this.SortAndPageSearchResults(queryResults, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the content search results for the specified term.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public JsonResult GetProductContentSearchResults()
        {
            // This method can also be called directly as an action. It requires a non-blank
            // itemType only to choose the facet configuration; the query itself always targets
            // products.
            var searchTerm = this.GetRequestSearchTerm();
            var itemType = this.GetRequestedSearchItemType();
            var catalogName = WebUtil.GetFormValue("catalogName");
            var keyItemToRemove = WebUtil.GetFormValue("exclusions");
            if (string.IsNullOrWhiteSpace(itemType))
            {
                return this.GetEmptyJsonResponse();
            }

            var searchIndex = GetSearchIndex();
            var commerceSearchManager = this.GetSearchManager();
            var requestedLanguage = this.GetRequestedLanguageName();
            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Setup query to return results; document order is determined by search engine and will not be predictable
                //      While most properties in Sitecore begin with "_", CatalogName and CommerceSearchItemType are the two
                //      exceptions so calling .AddFilterQuery(i => i.CommerceSearchItemType == searchItemType) fails.
                var queryResults = searchContext.GetQueryable<CommerceProductSearchResultItem>()
                    .Where(item => item.CommerceSearchItemType == "Product")
                    .Where(item => item.Language == requestedLanguage);

                // When catalogName is given, only products whose CatalogName matches exactly are
                // kept.
                if (!string.IsNullOrWhiteSpace(catalogName))
                {
                    queryResults = queryResults.Where(item => item.CatalogName == catalogName);
                }

                // With a blank term every product in the language, and in the catalog if one was
                // given, is returned.
                if (!string.IsNullOrWhiteSpace(searchTerm))
                {
                    queryResults =
                        queryResults.Where(
                            item =>
                                item.Name.Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                                item["_displayname"].Equals(searchTerm, StringComparison.OrdinalIgnoreCase) ||
                                item.Content.Contains(searchTerm));
                }

                ID idToRemove;
                // The exclusion works as in GetContentSearchResultsForItemType: one item ID whose
                // catalog is removed from the results.
                if (!string.IsNullOrWhiteSpace(keyItemToRemove) && ID.TryParse(keyItemToRemove, out idToRemove))
                {
                    Item item = Context.ContentDatabase.GetItem(idToRemove);
                    if (item != null)
                    {
                        var excludedCatalogName = item.Fields["CatalogName"].Value;
                        queryResults =
                            queryResults.Where(
                                item1 => item1.CatalogName != excludedCatalogName);
                    }
                }

                // Sort and paging values are read here and passed to the search manager, so this
                // path does not page in memory.
                string sortProperty = this.GetRequestedSortProperty();
                var sortDirection = this.GetRequestedSortDirection();
                int pageIndex, pageSize;
                this.GetRequestPagingValues(out pageIndex, out pageSize);

                var options = new CommerceSearchOptions();
                options.NumberOfItemsToReturn = pageSize;
                options.StartPageIndex = pageIndex;
                options.SortField = sortProperty;
                options.SortDirection = sortDirection;
                // Facets are configured from the request's itemType. When this method is reached
                // through GetContentSearchResultsForItemType, that value is product in some
                // casing.
                this.UpdateSearchOptionsWithFacets(options, itemType, false);
                queryResults = commerceSearchManager.AddSearchOptionsToQuery(queryResults, options);
                SearchResults<CommerceProductSearchResultItem> returnedResults = queryResults.GetResults();
                var facets = this.GetSearchFacetValues(options.FacetFields, returnedResults.Facets);
                // The engine total stays the full hit count even though only one page is returned.
                var totalItemCount = returnedResults.TotalSearchResults;
                var resultSet = queryResults.Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the parent categories for the specified item.
        /// </summary>
        public JsonResult GetParentCategories()
        {
            // A blank id returns the empty response. The item is first looked up among categories
            // and products in the requested language.
            var commerceId = this.GetRequestedCommerceId();
            if (string.IsNullOrWhiteSpace(commerceId))
            {
                return this.GetEmptyJsonResponse();
            }

            // The id is converted with new ID so that it can be compared with the indexed ItemId.
            var commerceItemId = new ID(commerceId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                    .Where(item => item.CommerceSearchItemType == "Category" || item.CommerceSearchItemType == "Product")
                    .Where(item => item.Language == requestedLanguage);

                // Take(1) limits the lookup to one document. Any and First then each execute the
                // query.
                queryResults = queryResults.Where(item => item.ItemId == commerceItemId).Take(1);

                // Make sure we found the specified item
                if (!queryResults.Any())
                {
                    // An id with no category or product document in that language yields the empty
                    // response.
                    return this.GetEmptyJsonResponse();
                }

                var commerceItem = queryResults.First();
                // The ancestor ids come from the index document, not from the content tree.
                var parentIds = commerceItem.CommerceAncestorIds;
                List<CommerceBaseCatalogSearchResultItem> parentResults = new List<CommerceBaseCatalogSearchResultItem>();

                // Make sure the item has parent categories
                if (parentIds == null)
                {
                    // A null ancestor list yields the empty response. An empty list falls through
                    // and returns zero results with a total of 0.
                    return this.GetEmptyJsonResponse();
                }

                foreach (var parentId in parentIds)
                {
                    // We need to get the item in the context of the language to account for custom names
                    var queryParents =
                        searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                            .Where(item => item.CommerceSearchItemType == "Category")
                            .Where(item => item.Language == requestedLanguage)
                            .Where(item => item.ItemId == parentId)
                            .Take(1);

                    // Each ancestor costs one index query in the request language. Ancestors with
                    // no category document in that language are skipped, so the result can hold
                    // fewer entries than there are ancestor ids.
                    if (queryParents.Any())
                    {
                        parentResults.Add(queryParents.First());
                    }
                }

                int totalItemCount;
                // The collected list is already in memory. Sorting reads the requested property
                // through the SearchResultItem indexer, and paging uses Skip and Take.
                var resultSet = this.SortAndPageSearchResults(parentResults, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the specified catalog item's relationships.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Multiple classes related to Sitecore Commerce search.")]
        public JsonResult GetRelationships()
        {
            // Relationships come from the commerce catalog repository rather than the index; the
            // index is used only to confirm the item exists and to reach its content item.
            var commerceId = this.GetRequestedCommerceId();
            if (string.IsNullOrWhiteSpace(commerceId))
            {
                return this.GetEmptyJsonResponse();
            }

            // The id is converted with new ID and compared with the indexed ItemId of categories
            // and products.
            var catalogItemId = new ID(commerceId);
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            WebUtil.GetFormValue("exclusions");

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var queryResults =
                    searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(
                            item =>
                            item.CommerceSearchItemType == "Category" ||
                            item.CommerceSearchItemType == "Product")
                        .Where(item => item.Language == requestedLanguage);

                queryResults = queryResults.Where(item => item.ItemId == catalogItemId);

                // make sure we found the specified item
                if (!queryResults.Any())
                {
                    // An id with no category or product document in the requested language yields
                    // the empty response.
                    return this.GetEmptyJsonResponse();
                }

                // retrieve the item and extract the fields
                var catalogItem = queryResults.First().GetItem();

                // retrieve the requested fields from the request
                var requestedFields = WebUtil.GetFormValue("fields");
                // Without a fields value, a default pipe-delimited set of relationship properties
                // is used. CreateRelationshipResult handles each name.
                if (string.IsNullOrWhiteSpace(requestedFields))
                {
                    requestedFields = "RelationshipName|RelationshipDescription|TargetCatalogName|TargetItemType|__Display name|IsReciprocal";
                }

                char[] delimiters = { '|' };
                // The property names keep the request's order and spelling and become the keys of
                // each relationship row.
                var requestedFieldsArray = requestedFields.Split(delimiters);

                // Warm the field
                ((RelationshipField)catalogItem.Fields[CommerceConstants.KnownFieldIds.RelationshipList]).GetRelationships();

                // Get the catalog item from the system so we can call methods on it.
                var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

                // This stays null only until one of the two repository calls below assigns it.
                CatalogItem catalogItemInstance = null;

                // The content item's CatalogName field and item name identify the commerce object
                // to load, and the request language is passed to the repository.
                var catalogName = catalogItem.Fields["CatalogName"].Value;
                var catalogItemName = catalogItem.Name;

                // Only items derived from the category template are loaded as categories; any
                // other item found here is loaded as a product.
                if (CatalogUtility.IsItemDerivedFromCommerceTemplate(catalogItem, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
                {
                    catalogItemInstance = catalogRepository.GetCategory(catalogName, catalogItemName, this.GetRequestedLanguageName(), true);
                }
                else
                {
                    catalogItemInstance = catalogRepository.GetProduct(catalogName, catalogItemName, this.GetRequestedLanguageName(), true);
                }

                // Collect the category and product relationships for the specified catalog item
                var relationshipResults =
                    catalogItemInstance.RelatedCategoriesQueryReciprocal.CatalogRelationships.Select(r => this.CreateRelationshipResult(requestedFieldsArray, r, requestedLanguage))
                        .Concat(
                            catalogItemInstance.RelatedProductsQueryReciprocal.CatalogRelationships.Select(
                                r => this.CreateRelationshipResult(requestedFieldsArray, r, requestedLanguage)));
                // totalCount is the number of category relationships plus product relationships;
                // no paging is applied.
                var totalCount = relationshipResults.Count();
                var queryResponse = new QueryResponse(relationshipResults.ToArray(), totalCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Lists the catalogs that can be offered as sources for the virtual catalog identified by
        /// id. The kind of catalog offered depends on the kinds of source catalogs it already has.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public JsonResult GetEligibleCatalogsForCustomCatalog()
        {
            var customCatalogId = WebUtil.GetFormValue("id");
            var searchTerm = WebUtil.GetFormValue("searchTerm");
            // A missing id returns the empty response, as does a missing content item or a catalog
            // that is not a VirtualCatalog, both checked below.
            if (string.IsNullOrWhiteSpace(customCatalogId))
            {
                return this.GetEmptyJsonResponse();
            }

            // get the catalog item
            var customCatalogItem = Context.ContentDatabase.GetItem(customCatalogId);
            if (customCatalogItem == null)
            {
                return this.GetEmptyJsonResponse();
            }

            // The catalog name is read from a field keyed in lower case, and the id goes to
            // GetItem(string), so it may be an ID or a path.
            var catalogName = customCatalogItem.Fields["catalogName"].Value;
            var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            // The as cast gives null for a base catalog, which ends the request with the empty
            // response.
            var catalog = catalogRepository.GetCatalog(catalogName) as VirtualCatalog;
            if (catalog == null)
            {
                return this.GetEmptyJsonResponse();
            }

            // This flag is true when at least one source catalog is not virtual. Each source is
            // looked up again through the repository by name.
            var anyVirtual = catalog.SourceCatalogs.Where(c => !catalogRepository.GetCatalog(c.Name).IsVirtualCatalog).Count() > 0;
            // This flag is true when at least one source catalog is virtual.
            var anyNonVirtual = catalog.SourceCatalogs.Where(c => catalogRepository.GetCatalog(c.Name).IsVirtualCatalog).Count() > 0;
            var searchIndex = GetSearchIndex();
            var commerceSearchManager = this.GetSearchManager();
            var requestedLanguage = this.GetRequestedLanguageName();
            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Setup query to return results; document order is determined by search engine and will not be predictable
                //      While most properties in Sitecore begin with "_", CatalogName and CommerceSearchItemType are the two
                //      exceptions so calling .AddFilterQuery(i => i.CommerceSearchItemType == searchItemType) fails.
                IQueryable<CommerceBaseCatalogSearchResultItem> queryResults;
                // The order of these checks matters. If any source is a base catalog, only base
                // catalogs are offered, even when virtual sources also exist. Only when every
                // source is virtual are virtual catalogs offered, minus the catalog itself by item
                // id. With no sources, both kinds are offered except those sharing the catalog's
                // name.
                if (anyVirtual)
                {
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Catalog")
                        .Where(item => item.Language == requestedLanguage);
                }
                else if (anyNonVirtual)
                {
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "VirtualCatalog")
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.ItemId != ID.Parse(customCatalogId));
                }
                else
                {
                    queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Catalog" || item.CommerceSearchItemType == "VirtualCatalog")
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.CatalogName != catalogName);
                }

                // The term narrows the results with Contains on CatalogName, whichever branch
                // built the query.
                if (!string.IsNullOrWhiteSpace(searchTerm))
                {
                    queryResults = queryResults.Where(item => item.CatalogName.Contains(searchTerm));
                }

                var options = new CommerceSearchOptions();
                // The catalog search facets are used whichever branch built the query.
                this.UpdateSearchOptionsWithFacets(options, "catalog", false);
                queryResults = commerceSearchManager.AddSearchOptionsToQuery(queryResults, options);
                SearchResults<CommerceBaseCatalogSearchResultItem> returnedResults = queryResults.GetResults();
                var facets = this.GetSearchFacetValues(options.FacetFields, returnedResults.Facets);
                int totalItemCount;
                // Sorting and paging happen in memory after the facet query, and the total is the
                // hit count before paging.
                var resultSet = this.SortAndPageSearchResults(queryResults, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Gets the products by SKU.
        /// </summary>
        public JsonResult GetProductsBySku()
        {
            // The comma-separated searchTerm is treated as a list of SKUs matched against product
            // names.
            return this.GetCommerceItemsByName("Product");
        }

        /// <summary>
        /// Gets the categories by name.
        /// </summary>
        public JsonResult GetCategoriesByName()
        {
            // The comma-separated searchTerm is treated as a list of category names.
            return this.GetCommerceItemsByName("Category");
        }

        /// <summary>
        /// Gets the commerce items by name.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public JsonResult GetCommerceItemsByName(string itemType)
        {
            // searchTerm holds a comma-separated list. A missing or blank value returns the empty
            // response.
            string searchTerm = WebUtil.GetFormValue("searchTerm");
            if (string.IsNullOrWhiteSpace(searchTerm))
            {
                return this.GetEmptyJsonResponse();
            }

            // RemoveEmptyEntries drops only zero-length entries, and each remaining entry is then
            // trimmed. For example, " A1, ,B2 " gives "A1", "" and "B2".
            var skuList = searchTerm.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (int i = 0; i < skuList.Count; i++)
            {
                skuList[i] = skuList[i].Trim();
            }

            var searchIndex = GetSearchIndex();
            var commerceSearchManager = this.GetSearchManager();
            var requestedLanguage = this.GetRequestedLanguageName();
            var sortDirection = this.GetRequestedSortDirection();
            var sortProperty = this.GetRequestedSortProperty();
            int pageIndex, pageSize;
            // Paging and sort values go to the search manager below, so this action does not page
            // in memory.
            this.GetRequestPagingValues(out pageIndex, out pageSize);
            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                // Setup query to return results;
                var queryResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                    .Where(item => item.CommerceSearchItemType == itemType)
                    .Where(item => item.Language == requestedLanguage)
                    .Where(item => skuList.Contains(item.Name));

                var options = new CommerceSearchOptions();
                options.NumberOfItemsToReturn = pageSize;
                options.StartPageIndex = pageIndex;
                options.SortDirection = sortDirection;
                options.SortField = sortProperty;
                // itemType also selects the facet set. A value that GetFacetsForSearchItemType
                // does not support throws InvalidOperationException.
                this.UpdateSearchOptionsWithFacets(options, itemType, false);
                queryResults = commerceSearchManager.AddSearchOptionsToQuery(queryResults, options);
                SearchResults<CommerceBaseCatalogSearchResultItem> returnedResults = queryResults.GetResults();
                var facets = this.GetSearchFacetValues(options.FacetFields, returnedResults.Facets);
                // The total is the engine's hit count, while resultSet holds only the page chosen
                // by the options.
                var totalItemCount = returnedResults.TotalSearchResults;
                var resultSet = queryResults.Select(item => this.CreateResult(item)).ToArray();
                var queryResponse = new QueryResponse(resultSet, facets, totalItemCount);

                return this.Json(queryResponse);
            }
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Gets the search index.
        /// </summary>
        internal static ISearchIndex GetSearchIndex()
        {
            // Every query in the controller goes through this one index, whose name is held in the
            // static field.
            return ContentSearchManager.GetIndex(commerceProductsIndex);
        }

        /// <summary>
        /// Returns the single category with that name in that catalog and in the request language,
        /// shaped by CreateResult. Single requires exactly one match. The empty options object adds
        /// no paging and, with no facet fields set here, no facets.
        /// </summary>
        internal Dictionary<string, object> GetCategoryByName(string catalogName, string categoryName)
        {
            var searchIndex = GetSearchIndex();
            var commerceSearchManager = this.GetSearchManager();
            var requestedLanguage = this.GetRequestedLanguageName();

            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var queryResults =
                    searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>()
                        .Where(item => item.CommerceSearchItemType == "Category")
                        .Where(item => item.CatalogName == catalogName)
                        .Where(item => item.Language == requestedLanguage)
                        .Where(item => item.Name == categoryName);

                var options = new CommerceSearchOptions();
                queryResults = commerceSearchManager.AddSearchOptionsToQuery(queryResults, options);

                return queryResults.Select(item => this.CreateResult(item)).Single();
            }
        }

        /// <summary>
        /// Creates the result.
        /// </summary>
        /// <param name="resultItem">The result item.</param>
        private Dictionary<string, object> CreateResult(BaseCommerceSearchResultItem resultItem)
        {
            // Builds one result row. Each requested field name is looked up first in the index
            // document and, when blank there, in the content item. The names come from the fields
            // form value, pipe-delimited, or from DefaultFieldNames. itemid, catalogdisplayname
            // and datetime fields have their own handling.
            var dictionary = new Dictionary<string, object>();

            // Enumerate through the fields and compile a dictionary of schema/value pairs
            string formFields = WebUtil.GetFormValue("fields");
            string[] fields;
            // GetItem loads the content item for every hit. That item supplies fallbacks, the
            // description, the parent name and the icon.
            var sitecoreItem = resultItem.GetItem();
            if (string.IsNullOrWhiteSpace(formFields))
            {
                fields = DefaultFieldNames;
            }
            else
            {
                char[] delimiters = { '|' };
                // The split names become dictionary keys, which compare case-sensitively. In the
                // general branch, names that differ only in case therefore produce separate keys.
                fields = formFields.Split(delimiters);
            }

            foreach (var field in fields)
            {
                // In whatever casing itemid is requested, the key written is always itemId. The
                // value goes through new ID and is emitted in ID.ToString form.
                if (!string.IsNullOrWhiteSpace(field) && field.Equals("itemid", StringComparison.OrdinalIgnoreCase))
                {
                    var itemId = new ID(resultItem.SafeGetFieldValue("itemid"));
                    if (!dictionary.ContainsKey("itemId"))
                    {
                        dictionary.Add("itemId", itemId.ToString());
                    }
                }
                else if (!string.IsNullOrWhiteSpace(field) && field.Equals("catalogdisplayname", StringComparison.OrdinalIgnoreCase))
                {
                    // The display name is computed from catalogname, taken from the index or else
                    // from the content item, in the request language. The key keeps the request's
                    // spelling of catalogdisplayname.
                    if (!dictionary.ContainsKey("catalogdisplayname"))
                    {
                        var catalogName = resultItem.SafeGetFieldValue("catalogname");
                        if (string.IsNullOrWhiteSpace(catalogName))
                        {
                            Field catalogDataItemField = sitecoreItem.Fields["catalogname"];
                            if (catalogDataItemField != null)
                            {
                                catalogName = catalogDataItemField.Value;
                            }
                        }

                        // Convert the CS catalog name to a user-friendly display name.  Note that the display name may be targeted by the request's language.
                        dictionary.Add(field, BaseController.GetCatalogDisplayName(catalogName, this.GetRequestedLanguageName()));
                    }
                }
                else if (!string.IsNullOrWhiteSpace(field) && sitecoreItem.Fields[field] != null && sitecoreItem.Fields[field].Type.Equals("datetime", StringComparison.OrdinalIgnoreCase))
                {
                    // Datetime fields are parsed as invariant Sitecore date strings and
                    // reformatted with the short date pattern "d" of the user's request language;
                    // under en-US, for example, that pattern is M/d/yyyy. A value that does not
                    // parse gives DateTime.MinValue and is emitted as an empty string.
                    if (!dictionary.ContainsKey(field))
                    {
                        var sitecoreValue = sitecoreItem.Fields[field].Value;
                        var dateString = string.Empty;
                        DateTime dt = DateUtil.ParseDateTime(sitecoreValue, DateTime.MinValue, CultureInfo.InvariantCulture);
                        if (dt != DateTime.MinValue)
                        {
                            // The request user language must be a culture name that
                            // CultureInfo.GetCultureInfo accepts.
                            var ci = CultureInfo.GetCultureInfo(BusinessController.GetRequestUserLanguage());
                            dateString = dt.ToString("d", ci);
                        }

                        dictionary.Add(field, dateString);
                    }
                }
                else
                {
                    // Every other field comes from the index first. A blank index value falls back
                    // to the content item's raw field value, and a field found in neither place is
                    // stored with the index's blank value.
                    if (!dictionary.ContainsKey(field))
                    {
                        var value = resultItem.SafeGetFieldValue(field);
                        if (string.IsNullOrWhiteSpace(value))
                        {
                            Field itemField = sitecoreItem.Fields[field];
                            if (itemField != null)
                            {
                                value = itemField.Value;
                            }
                        }

                        dictionary.Add(field, value);
                    }
                }
            }

            // Add friendly names for lookup fields, like primary parent category
            this.AddParentCategoryNameToResult(dictionary, sitecoreItem);

            // Add the item's description to the result
            this.AddDescriptionToResult(dictionary, sitecoreItem);

            // Add the tools icon to the item
            this.AddToolsIconToResult(dictionary, sitecoreItem, resultItem.CommerceSearchItemType);

            // Add the $icon property the extjs grid can use to display our preferred icon
            dictionary.Add("$icon", string.Empty);

            // Add the specified sitecore item's click path as an item to the dictionary
            var clickPath = this.GetClickPath(resultItem.ItemId, resultItem.CommerceSearchItemType);
            // clickPath and $icon are added with Add, so requested fields must not use those exact
            // names, or Dictionary.Add throws for the duplicate key.
            dictionary.Add("clickPath", clickPath);

            return dictionary;
        }

        /// <summary>
        /// Creates the search result.
        /// </summary>
        /// <param name="variantItem">The result item.</param>
        private Dictionary<string, object> CreateVariantResult(Item variantItem)
        {
            // Variant rows are built from the content item alone. The name checks for itemid and
            // Name ignore case; every other name is a raw field value, added only when the field
            // exists.
            Assert.IsNotNull(variantItem, "variantItem");
            var dictionary = new Dictionary<string, object>();

            // Enumerate through the fields and compile a dictionary of schema/value pairs
            string formFields = WebUtil.GetFormValue("fields");
            string[] fields;
            if (string.IsNullOrWhiteSpace(formFields))
            {
                // These defaults differ from DefaultFieldNames, which apply to index hits in
                // CreateResult.
                fields = new[] { "itemId", "__Display name", "Name", "listPrice" };
            }
            else
            {
                char[] delimiters = { '|' };
                fields = formFields.Split(delimiters);
            }

            foreach (var field in fields)
            {
                if (!string.IsNullOrWhiteSpace(field) && field.Equals("itemid", StringComparison.OrdinalIgnoreCase))
                {
                    if (!dictionary.ContainsKey("itemId"))
                    {
                        // The key is always itemId, with the value in ID.ToString form.
                        dictionary.Add("itemId", variantItem.ID.ToString());
                    }
                }
                else if (!string.IsNullOrWhiteSpace(field) && field.Equals("Name", StringComparison.OrdinalIgnoreCase))
                {
                    if (!dictionary.ContainsKey("Name"))
                    {
                        // The item name is used directly instead of a field, and is stored under
                        // the key Name whatever casing was requested.
                        dictionary.Add("Name", variantItem.Name);
                    }
                }
                else
                {
                    if (!dictionary.ContainsKey(field))
                    {
                        // A missing field is left out of the row entirely, whereas CreateResult
                        // always adds the key.
                        Field itemField = variantItem.Fields[field];
                        if (itemField != null)
                        {
                            dictionary.Add(field, itemField.Value);
                        }
                    }
                }
            }

            // Add the $icon property the extjs grid can use to display our preferred icon
            dictionary.Add("$icon", string.Empty);

            // Add the tools icon to the item
            this.AddToolsIconToResult(dictionary, variantItem, "Variant");

            // Add the specified sitecore item's click path as an item to the dictionary
            dictionary.Add("clickPath", this.GetClickPath(variantItem.ID, "Variant"));

            // The row also carries $icon, a toolsIcon built from Variant_Images, and a clickPath
            // built with the Variant type.
            return dictionary;
        }

        /// <summary>
        /// Gets the Commerce catalog name managed by Sitecore item specified by its sitecore identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        private string GetCatalogNameBySitecoreId(string id)
        {
            // The id goes through new ID. The method returns null when no content item exists; a
            // found item is expected to have a catalogName field.
            var commerceId = new ID(id);
            Item sitecoreCatalog = Context.ContentDatabase.GetItem(commerceId);
            if (sitecoreCatalog != null)
            {
                return sitecoreCatalog.Fields["catalogName"].Value;
            }

            return null;
        }

        /// <summary>
        /// Sorts and pages any sequence of index hits in memory. totalItemCount is the count before
        /// paging. Paging applies only when pageSize is above 0 and pageIndex is 0 or more. For
        /// example, 25 hits with pageIndex 2 and pageSize 10 become Skip(20).Take(10), which
        /// returns 5 items with a total of 25.
        /// </summary>
        private IEnumerable<BaseCommerceSearchResultItem> SortAndPageSearchResults(IEnumerable<BaseCommerceSearchResultItem> searchResults, out int totalItemCount)
        {
            var sortDirection = this.GetRequestedSortDirection();
            var sortProperty = this.GetRequestedSortProperty();
            // A null sequence reports 0 and is returned as null.
            totalItemCount = searchResults == null ? 0 : searchResults.Count();
            int pageIndex, pageSize;
            this.GetRequestPagingValues(out pageIndex, out pageSize);
            var resultSet = searchResults;

            if (resultSet != null && resultSet.Any())
            {
                // Sort our results accordingly.
                if (!string.IsNullOrWhiteSpace(sortProperty))
                {
                    // Sorting goes through the SearchResultItem string indexer, so values compare
                    // as strings and numbers sort by text; "10", for example, comes before "9".
                    // Each item must be a SearchResultItem for the cast to succeed.
                    resultSet = sortDirection == CommerceConstants.SortDirection.Ascending
                                                    ? resultSet.OrderBy(item => ((SearchResultItem)item)[sortProperty])
                                                    : resultSet.OrderByDescending(item => ((SearchResultItem)item)[sortProperty]);
                }

                // Reduce to a page of results only if this is a valid search
                if (pageSize > 0 && pageIndex >= 0)
                {
                    // pageIndex is zero-based, so the first page is index 0.
                    resultSet = resultSet.Skip(pageIndex * pageSize).Take(pageSize);
                }
            }

            return resultSet;
        }

        /// <summary>
        /// Works like SortAndPageSearchResults but over content items. The sort name is first
        /// mapped to a field name, ListPrice sorts numerically, and every other field sorts as a
        /// string.
        /// </summary>
        private IEnumerable<Item> SortAndPageVariantItemResults(IEnumerable<Item> searchResults, out int totalItemCount)
        {
            var sortDirection = this.GetRequestedSortDirection();
            var sortProperty = this.GetRequestedSortProperty();
            // Count enumerates the sequence before the null check below, so the argument must not
            // be null; callers pass Item.Children.
            totalItemCount = searchResults.Count();
            int pageIndex, pageSize;
            this.GetRequestPagingValues(out pageIndex, out pageSize);
            totalItemCount = searchResults == null ? 0 : searchResults.Count();
            var resultSet = searchResults;
            if (resultSet != null && resultSet.Any())
            {
                // Sort our results accordingly.
                if (!string.IsNullOrWhiteSpace(sortProperty))
                {
                    // The mapping turns index-style names into content field names, for example
                    // _displayname into __Display name.
                    sortProperty = this.GetMappedVariantProperty(sortProperty);
                    if (sortDirection == CommerceConstants.SortDirection.Ascending)
                    {
                        if (!string.IsNullOrWhiteSpace(sortProperty) && sortProperty.Equals("ListPrice", StringComparison.OrdinalIgnoreCase))
                        {
                            // Prices that do not parse sort as 0. For example, 9.5, 10 and "abc"
                            // sort ascending as "abc", 9.5 and 10.
                            resultSet = resultSet.OrderBy(item => this.ParseDecimalValueSafely(item[sortProperty]));
                        }
                        else
                        {
                            resultSet = resultSet.OrderBy(item => item[sortProperty]);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(sortProperty) && sortProperty.Equals("ListPrice", StringComparison.OrdinalIgnoreCase))
                        {
                            resultSet = resultSet.OrderByDescending(item => this.ParseDecimalValueSafely(item[sortProperty]));
                        }
                        else
                        {
                            resultSet = resultSet.OrderByDescending(item => item[sortProperty]);
                        }
                    }
                }

                // Reduce to a page of results only if this is a valid search
                if (pageSize > 0 && pageIndex >= 0)
                {
                    // The page is taken after sorting, so each page is a slice of the sorted
                    // order.
                    resultSet = resultSet.Skip(pageIndex * pageSize).Take(pageSize);
                }
            }

            return resultSet;
        }

        /// <summary>
        /// decimal.TryParse uses the current culture's number format. Null, empty and unparsable
        /// values all become 0.
        /// </summary>
        private decimal ParseDecimalValueSafely(string decimalValue)
        {
            decimal valueAsDecimal;
            if (decimal.TryParse(decimalValue, out valueAsDecimal))
            {
                return valueAsDecimal;
            }

            return 0.00m;
        }

        /// <summary>
        /// Translates index-style sort names into content field names: _displayname becomes
        /// __Display name, listprice becomes ListPrice, and name in any casing becomes name. Any
        /// other value passes through unchanged, and an empty value fails the assertion.
        /// </summary>
        private string GetMappedVariantProperty(string sortProperty)
        {
            Assert.IsNotNullOrEmpty(sortProperty, sortProperty);
            if (sortProperty.Equals("_displayname", StringComparison.OrdinalIgnoreCase))
            {
                return "__Display name";
            }

            if (sortProperty.Equals("name", StringComparison.OrdinalIgnoreCase))
            {
                return "name";
            }

            if (sortProperty.Equals("listprice", StringComparison.OrdinalIgnoreCase))
            {
                return "ListPrice";
            }

            return sortProperty;
        }

        /// <summary>
        /// When a value is present it is trimmed of surrounding whitespace. Callers still test for
        /// blank, because a term of only spaces trims to empty.
        /// </summary>
        private string GetRequestSearchTerm()
        {
            var searchTerm = WebUtil.GetFormValue("searchTerm");

            if (searchTerm != null)
            {
                searchTerm = searchTerm.Trim();
            }

            return searchTerm;
        }

        /// <summary>
        /// A missing or non-integer value becomes 0 for both outputs, while negative numbers pass
        /// through. The in-memory sorters skip paging when pageSize is not positive or pageIndex is
        /// negative.
        /// </summary>
        private void GetRequestPagingValues(out int pageIndex, out int pageSize)
        {
            // Get the paging properties from the request.
            if (!int.TryParse(WebUtil.GetFormValue("pageIndex"), out pageIndex))
            {
                pageIndex = 0;
            }

            if (!int.TryParse(WebUtil.GetFormValue("pageSize"), out pageSize))
            {
                pageSize = 0;
            }
        }

        /// <summary>
        /// Gets the requested commerce id.
        /// </summary>
        private string GetRequestedCommerceId()
        {
            // The raw id form value is returned; callers either pass it to new ID or use it in
            // content lookups.
            return WebUtil.GetFormValue("id");
        }

        /// <summary>
        /// Gets the type of the requested search item.
        /// </summary>
        private string GetRequestedSearchItemType()
        {
            // The raw itemType form value is used both as a type filter and to choose the facet
            // configuration.
            return WebUtil.GetFormValue("itemType");
        }

        /// <summary>
        /// Gets the requested sort direction.
        /// </summary>
        private CommerceConstants.SortDirection GetRequestedSortDirection()
        {
            // The sorting value is one string: its first character gives the direction and the
            // rest is the property name. Only a leading d or D means descending. For example,
            // "dname|aprice" gives Descending, while "aname" gives Ascending.
            var sortDirection = WebUtil.GetFormValue("sorting");
            if (string.IsNullOrWhiteSpace(sortDirection) == false)
            {
                // Ignore secondary sort property - ES can't handle it
                if (sortDirection.Contains('|'))
                {
                    sortDirection = sortDirection.Split('|')[0];
                }

                if (sortDirection.Substring(0, 1).Equals("d", StringComparison.OrdinalIgnoreCase))
                {
                    return CommerceConstants.SortDirection.Descending;
                }
            }

            return CommerceConstants.SortDirection.Ascending;
        }

        /// <summary>
        /// Gets the requested sort property.
        /// </summary>
        private string GetRequestedSortProperty()
        {
            var sortProperty = WebUtil.GetFormValue("sorting");
            if (string.IsNullOrWhiteSpace(sortProperty) == false)
            {
                // Ignore secondary sort property - ES can't handle it
                if (sortProperty.Contains('|'))
                {
                    sortProperty = sortProperty.Split('|')[0];
                }

                // The value must carry a one-character direction prefix, which Substring(1) drops;
                // for example, "aname" gives "name". A one-character value gives an empty
                // property, and the sorters then skip sorting.
                return sortProperty.Substring(1);
            }

            return null;
        }

        /// <summary>
        /// Gets the search manager.
        /// </summary>
        private ICommerceSearchManager GetSearchManager()
        {
            return CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
        }

        /// <summary>
        /// Gets the requested facets.
        /// </summary>
        private Dictionary<string, List<string>> GetRequestedFacets()
        {
            // The facets form value is itself a query-string-style string: pairs are separated by
            // &, each name is split from its values on =, and values are pipe-delimited. For
            // example, "Brand=A|B&Color=Red" gives Brand with A and B, and Color with Red. Values
            // are not URL-decoded here.
            var facets = new Dictionary<string, List<string>>();
            var formFields = WebUtil.GetFormValue("facets");
            if (!string.IsNullOrWhiteSpace(formFields))
            {
                // Do what looks like JQuery's QueryString parsing because JQuery's .serialize encoded
                // the query parameters when the components are added to QueryParameter object.
                var queryComponents = formFields.Split('&');
                foreach (var component in queryComponents)
                {
                    var pair = component.Split('=');
                    // A component without = is ignored. "Brand=" yields a list holding one empty
                    // string, and "a=b=c" keeps only "b".
                    if (pair.Length > 1)
                    {
                        var facetFields = pair[1].Split('|');
                        if (facetFields.Length == 0)
                        {
                            // No values for this name; ignore it
                            continue;
                        }

                        var facetName = pair[0];
                        // Keys.Contains tests the key collection with the dictionary's
                        // case-sensitive comparison. A repeated name keeps the values of its first
                        // occurrence.
                        if (facets.Keys.Contains(facetName) == false)
                        {
                            var values = new List<string>(facetFields);
                            facets.Add(facetName, values);
                        }
                    }
                }
            }

            return facets;
        }

        /// <summary>
        /// Gets the configures facets.
        /// </summary>
        /// <param name="searchItemType">Type of the item used to configure the facets to update.</param>
        /// <param name="useNavigationFacets">
        /// If true, uses the "Navigation" facets list; otherwise, uses the "Search" (more complete) list.
        /// </param>
        private IEnumerable<CommerceQueryFacet> GetFacetsForSearchItemType(string searchItemType, bool useNavigationFacets)
        {
            // Maps the item type, ignoring case, to a fixed configuration item id. It then reads
            // either the navigation or the search multilist field of that item and turns each
            // enabled facet item that names a field into a CommerceQueryFacet. Unsupported types
            // throw InvalidOperationException.
            Assert.IsNotNullOrEmpty(searchItemType, "searchItemType");

            Database db = Context.ContentDatabase;
            string scItemId = string.Empty;
            if (searchItemType.Equals("catalog", StringComparison.OrdinalIgnoreCase))
            {
                scItemId = "{81C273B0-8F34-4371-AA9F-D76BFAE6D9FF}";
            }
            else if (searchItemType.Equals("virtualcatalog", StringComparison.OrdinalIgnoreCase))
            {
                scItemId = "{1011CA46-6D7F-4147-BE0A-F92D85E1ADB6}";
            }
            else if (searchItemType.Equals("category", StringComparison.OrdinalIgnoreCase))
            {
                scItemId = "{D98D9F40-DA49-456C-9492-9BC8FDA95985}";
            }
            else if (searchItemType.Equals("product", StringComparison.OrdinalIgnoreCase))
            {
                scItemId = "{AE5BF3D6-601C-470D-814A-21D750260B0E}";
            }
            else if (searchItemType.Equals("variant", StringComparison.OrdinalIgnoreCase))
            {
                scItemId = "{8918658B-D386-412E-A9A5-5DB21275BD81}";
            }
            else if (searchItemType.Equals("catalog|virtualCatalog", StringComparison.OrdinalIgnoreCase))
            {
                // The combined catalog|virtualCatalog value shares the plain catalog configuration
                // item.
                scItemId = "{81C273B0-8F34-4371-AA9F-D76BFAE6D9FF}";
            }
            else
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The search item type {0} is not supported.", searchItemType));
            }

            // The configuration item is read from the content database and used without a null
            // check, so it must exist there.
            Item configItem = db.GetItem(scItemId);
            var result = new List<CommerceQueryFacet>();
            MultilistField facets;
            // The flag picks one of two fixed multilist field ids on that item. A null multilist
            // leaves the result empty.
            if (useNavigationFacets)
            {
                facets = (MultilistField)configItem.Fields["{B5E7B1DF-4155-4862-8D81-1E63ED6D3BC2}"];
            }
            else
            {
                facets = (MultilistField)configItem.Fields["{420373A7-F888-490A-ABD6-E1BA4FCB75E0}"];
            }

            if (facets != null)
            {
                Database searchDb = configItem.Database;
                // Facet items are read in the request language, so DisplayName is localized. Only
                // items that are facets, are enabled and name a field are kept, in the multilist's
                // order.
                Language requestLanguage = LanguageManager.GetLanguage(this.GetRequestedLanguageName());
                foreach (ID id in facets.TargetIDs)
                {
                    var searchFacet = new CommerceFacetItem(searchDb.GetItem(id, requestLanguage));
                    if (searchFacet.IsFacet && searchFacet.IsEnabled)
                    {
                        if (!string.IsNullOrWhiteSpace(searchFacet.FieldName))
                        {
                            result.Add(
                                new CommerceQueryFacet
                                {
                                    Name = searchFacet.FieldName,
                                    DisplayName = searchFacet.DisplayName
                                });
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the search facet values.
        /// </summary>
        /// <param name="configuredFacets">The configured facets.</param>
        /// <param name="facetResults">The facet results.</param>
        private Facet[] GetSearchFacetValues(IEnumerable<CommerceQueryFacet> configuredFacets, FacetResults facetResults)
        {
            // Keeps the engine's facet categories whose name matches a configured facet, ignoring
            // case, and takes the display name from the configuration. Categories without found
            // values are dropped. Engine categories that are not configured are ignored, and
            // configured facets missing from the results produce nothing.
            var facets = new List<Facet>();

            if (facetResults != null && facetResults.Categories != null && facetResults.Categories.Count > 0)
            {
                // Loop through the facets and add the found search results.
                foreach (var facetResult in facetResults.Categories)
                {
                    // Get the display name for the facet
                    var configuredFacet = configuredFacets.Where(f => f.Name.Equals(facetResult.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                    if (configuredFacet != null)
                    {
                        // Use the values identified in the search results
                        var facet = new Facet
                                        {
                                            Name = facetResult.Name,
                                            DisplayName = configuredFacet.DisplayName,
                                            FoundValues = facetResult.Values
                                        };
                        // A facet with a null or empty FoundValues collection is left out of the
                        // response.
                        if (facet.FoundValues != null && facet.FoundValues.Count > 0)
                        {
                            facets.Add(facet);
                        }
                    }
                }
            }

            return facets.ToArray();
        }

        /// <summary>
        /// Updates the search options with facets.
        /// </summary>
        /// <param name="searchOptions">The search options.</param>
        /// <param name="searchItemType">Type of the search item.</param>
        /// <param name="useNavigationFacets">
        /// If true, uses the "Navigation" facets list; otherwise, uses the "Search" (more complete) list.
        /// </param>
        private void UpdateSearchOptionsWithFacets(CommerceSearchOptions searchOptions, string searchItemType, bool useNavigationFacets)
        {
            // Replaces searchOptions.FacetFields with the configured list, then appends requested
            // values to the matching facets. For example, with Brand and Color configured, a
            // request of "brand=A|B&Size=M" adds A and B to Brand, because names compare ignoring
            // case, and drops Size.
            Assert.IsNotNull(searchOptions, "searchOptions");
            Assert.IsNotNullOrEmpty(searchItemType, "searchItemType");

            if (searchOptions != null)
            {
                // Get the well-known facets configured for the specified item
                searchOptions.FacetFields = this.GetFacetsForSearchItemType(searchItemType, useNavigationFacets);

                // Get the requested facet names and values
                var requestedFacets = this.GetRequestedFacets();

                // Add the requested facet values to the well-known facets; Only add names found in well-known list
                foreach (var facetName in requestedFacets.Keys)
                {
                    // FacetFields is enumerated again for each requested name. AddRange changes
                    // the CommerceQueryFacet it finds, which works because FacetFields is the List
                    // returned above and so yields the same objects each time.
                    var searchFacet = searchOptions.FacetFields.Where(item => facetName.Equals(item.Name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (searchFacet != null)
                    {
                        var requestedValues = requestedFacets[facetName];
                        if (requestedValues != null && requestedValues.Count > 0)
                        {
                            searchFacet.Values.AddRange(requestedValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add the name of the primary parent category (if any) to the result.
        /// </summary>
        /// <param name="resultDictionary">The result dictionary.</param>
        /// <param name="sitecoreItem">The Sitecore item.</param>
        private void AddParentCategoryNameToResult(Dictionary<string, object> resultDictionary, Item sitecoreItem)
        {
            // Acts only when the row already has a primaryParentCategory key, that is, when the
            // field was requested. It then replaces the raw value with the parent item's display
            // name in the request language. The raw value is kept if the id is blank or the parent
            // is not found.
            if (sitecoreItem != null)
            {
                if (resultDictionary.ContainsKey("primaryParentCategory"))
                {
                    // ReadAll loads all of the item's fields before the lookup by name.
                    sitecoreItem.Fields.ReadAll();
                    var pfield = sitecoreItem.Fields["PrimaryParentCategory"] as Field;
                    if (pfield != null)
                    {
                        string primaryParentId = pfield.Value;
                        if (!string.IsNullOrWhiteSpace(primaryParentId))
                        {
                            var requestLanguage = LanguageManager.GetLanguage(this.GetRequestedLanguageName());
                            var parentCategoryItem = sitecoreItem.Database.GetItem(primaryParentId, requestLanguage);
                            if (parentCategoryItem != null)
                            {
                                resultDictionary["primaryParentCategory"] = parentCategoryItem.DisplayName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add the item's description value to the result.
        /// </summary>
        /// <param name="resultDictionary">The result dictionary.</param>
        /// <param name="sitecoreItem">The Sitecore item.</param>
        private void AddDescriptionToResult(Dictionary<string, object> resultDictionary, Item sitecoreItem)
        {
            // A requested description is overwritten with the content item's Description field,
            // replacing whatever the index supplied; a row without the key is left unchanged.
            if (sitecoreItem != null)
            {
                if (resultDictionary.ContainsKey("description"))
                {
                    sitecoreItem.Fields.ReadAll();
                    var descriptionField = sitecoreItem.Fields["Description"] as Field;
                    if (descriptionField != null)
                    {
                        var description = descriptionField.Value;
                        resultDictionary["description"] = description;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the tools icon for a given item.
        /// </summary>
        /// <param name="resultDictionary">The result dictionary.</param>
        /// <param name="item">The item.</param>
        /// <param name="itemType">Type of the commerce item.</param>
        private void AddToolsIconToResult(Dictionary<string, object> resultDictionary, Item item, string itemType)
        {
            // The indexer-or-Add choice means a toolsIcon requested in fields is always
            // overwritten by the computed path.
            Assert.IsNotNull(resultDictionary, "resultDictionary");
            string iconPath = this.GetToolsIconForItem(item, itemType);

            // Add or replace the toolsIcon property
            if (resultDictionary.ContainsKey("toolsIcon"))
            {
                resultDictionary["toolsIcon"] = iconPath;
            }
            else
            {
                resultDictionary.Add("toolsIcon", iconPath);
            }
        }

        /// <summary>
        /// Returns the path to the tools icon for an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="commerceItemType">Type of the commerce item.</param>
        /// <returns>Tools icon path.</returns>
        private string GetToolsIconForItem(Item item, string commerceItemType)
        {
            // The catalog-level types Catalog, VirtualCatalog and CatalogSet, compared
            // case-sensitively, use the item's ToolsIcon field. Other types use the first entry of
            // a pipe-delimited image list, Variant_Images for Variant in any casing and Images
            // otherwise, and fall back to ToolsIcon when that list is empty.
            Assert.IsNotNull(item, "item");
            var iconPath = string.Empty;

            if (commerceItemType == "Catalog" || commerceItemType == "VirtualCatalog" || commerceItemType == "CatalogSet")
            {
                // This is a Catalog, VirtualCatalog, or CatalogSet so we can just return the tools icon for the item.
                Field toolsIconField = item.Fields["ToolsIcon"];
                if (toolsIconField != null)
                {
                    iconPath = toolsIconField.Value;
                }
            }
            else
            {
                string variantImages = string.Empty;
                if (commerceItemType.Equals("Variant", StringComparison.OrdinalIgnoreCase))
                {
                    variantImages = item.Fields["Variant_Images"] == null ? string.Empty : item.Fields["Variant_Images"].Value;
                }
                else
                {
                    variantImages = item.Fields["Images"] == null ? string.Empty : item.Fields["Images"].Value;
                }

                if (!string.IsNullOrEmpty(variantImages))
                {
                    // Only the first image id is used. With no base URL it becomes a shell media
                    // URL with braces and dashes stripped; for example, {AB-CD} becomes
                    // /sitecore/shell/~/media/ABCD.ashx?db=master. With a base URL, that URL is
                    // placed in front of the raw first entry.
                    iconPath = variantImages.Split(new char[] { '|' })[0];
                    // The base URL is read from a fixed item in the context database rather than
                    // the content database, and that item must exist there.
                    string baseUrl = Sitecore.Context.Database.GetItem(new ID("{FB9B8229-8FD5-421F-B97A-3318D1FECA8C}")).Fields["baseurl"].Value;
                    if (string.IsNullOrWhiteSpace(baseUrl))
                    {
                        iconPath = iconPath.Replace("-", string.Empty).Replace("{", string.Empty).Replace("}", string.Empty);
                        iconPath = "/sitecore/shell/~/media/" + iconPath + ".ashx?db=master";
                    }
                    else
                    {
                        iconPath = baseUrl + iconPath;
                    }
                }
                else
                {
                    // Use the catalog item's icon as the fallback
                    Field toolsIconField = item.Fields["ToolsIcon"];
                    if (toolsIconField != null)
                    {
                        iconPath = toolsIconField.Value;
                    }
                }
            }

            return iconPath;
        }

        /// <summary>
        /// Returns the path to the tools icon for an item.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="commerceItemType">Type of the commerce item.</param>
        /// <returns>Tools icon path.</returns>
        private string GetToolsIconForItem(string itemId, string commerceItemType)
        {
            // The id is resolved in the content database. An unknown id gives an empty path
            // instead of an error; CreateRelationshipResult uses this overload with the
            // relationship's ExternalId string.
            var item = Context.ContentDatabase.GetItem(itemId);
            if (item != null)
            {
                return this.GetToolsIconForItem(item, commerceItemType);
            }

            // Nothing found, so return empty
            return string.Empty;
        }

        /// <summary>
        /// Creates a list of <see cref="ID"/> instances from a pipe-delimited string of value.
        /// </summary>
        /// <param name="delimitedList">The delimited list.</param>
        /// <returns>The list of parsed IDs</returns>
        private List<ID> CreateIDsFromDelimitedList(string delimitedList)
        {
            // Each pipe-separated entry goes to new ID without trimming or skipping empties, so
            // the list must hold only ID strings with no stray pipes.
            var idList = new List<ID>();
            if (!string.IsNullOrWhiteSpace(delimitedList))
            {
                delimitedList.Split('|').ToList().ForEach(itemId => idList.Add(new ID(itemId)));
            }

            return idList;
        }

        /// <summary>
        /// Returns one document per catalog item and chooses which language version of it to show.
        /// The query has no language filter. Instead, each distinct ItemId is resolved to the
        /// request-language document, or else the document in the catalog's DefaultLanguage, or
        /// else the first document found. The results are sorted and paged in memory and returned
        /// without facets.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "VS2015 generating IL at build time that CA doesn't like")]
        private JsonResult GetCatalogSearchResults(string searchItemType)
        {
            var searchIndex = GetSearchIndex();
            var requestedLanguage = this.GetRequestedLanguageName();
            this.GetSearchManager();
            using (var searchContext = searchIndex.CreateSearchContext(SearchSecurityOptions.Default))
            {
                var catalogItemResults = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>();

                if (string.IsNullOrWhiteSpace(searchItemType))
                {
                    catalogItemResults = catalogItemResults.Where(item => item.CommerceSearchItemType == "Catalog" || item.CommerceSearchItemType == "VirtualCatalog");
                }
                else
                {
                    catalogItemResults = catalogItemResults.Where(item => item.CommerceSearchItemType == searchItemType);
                }

                // ToList runs the type-filtered query once to collect the distinct ids. The per-id
                // lookups below then issue several more index queries for each catalog.
                var items = catalogItemResults.ToList();

                // The indexed language may be different than the catalog's DefaultLanguage so we need to evaluate the
                // ID and language matches when searching for the result
                var itemIDs = items.Select(i => i.ItemId).Distinct();
                var catalogs = new List<CommerceBaseCatalogSearchResultItem>();
                // For a catalog indexed in en and de, a request in de picks the de document. A
                // request in fr, with no fr document, tries the language mapped from the catalog's
                // DefaultLanguage field, and if the index holds no document in that language it
                // uses the first document found.
                itemIDs.ToList().ForEach(
                    itemId =>
                    {
                        // Search for item with that Id in the request's language
                        var requestedLanguageResults = catalogItemResults.Where(i => i.ItemId == itemId && i.Language == requestedLanguage);
                        if (requestedLanguageResults.Any())
                        {
                            catalogs.Add(requestedLanguageResults.First());
                        }
                        else
                        {
                            // Find any item for that Id
                            var firstResultWithId = catalogItemResults.Where(i => i.ItemId == itemId).FirstOrDefault();
                            if (firstResultWithId != null)
                            {
                                // Map the item's default language to a Sitecore-friendly language name
                                var defaultLanguage = firstResultWithId.GetItem().Fields["DefaultLanguage"].Value;
                                // DefaultLanguage holds a culture-style name, which is mapped to a
                                // language name before it is compared with the indexed Language.
                                var mappedDefaultLanguage = Sitecore.Commerce.Connect.CommerceServer.CommerceUtility.ConvertCultureToLanguage(defaultLanguage);

                                // Search for the default language version of the item
                                var defaultLanguageResults = catalogItemResults.Where(i => i.ItemId == itemId && i.Language == mappedDefaultLanguage);

                                // If the default language version isn't in the index, then there isn't a default version of the item in the index, so just use the first one found
                                if (defaultLanguageResults.Any())
                                {
                                    catalogs.Add(defaultLanguageResults.First());
                                }
                                else
                                {
                                    catalogs.Add(firstResultWithId);
                                }
                            }
                        }
                    });

                int totalItemCount;
                var resultSet = this.SortAndPageSearchResults(catalogs, out totalItemCount).Select(item => this.CreateResult(item)).ToArray();
                // Facets are passed as null here, while the other catalog searches pass an array.
                var queryResponse = new QueryResponse(resultSet, null, totalItemCount);

                return this.Json(queryResponse);
            }
        }

        /// <summary>
        /// Creates a dictionary object containing values for each field in the already-determined order.
        /// </summary>
        /// <param name="requestedProperties">A list of properties to find in the relationship.</param>
        /// <param name="relationshipInfo">The relationship.</param>
        /// <param name="language">The language used to resolve the target items.</param>
        /// <returns>A dictionary object containing values.</returns>
        private object CreateRelationshipResult(string[] requestedProperties, CatalogRelationshipsDataSet.CatalogRelationship relationshipInfo, string language)
        {
            // Builds one relationship row as a string dictionary keyed by the requested property
            // names. A blank TargetCategoryName marks a product relationship; otherwise the
            // relationship is a category one. The target and its catalog are loaded from the
            // repository and mapped to content items through their ExternalId in the request
            // language. Every row also gets toolsIcon and itemId.
            Assert.IsNotNull(requestedProperties, "requestedProperties");
            Assert.IsNotNull(relationshipInfo, "relationshipInfo");
            // The labels for the target type and direction go through Translate.Text; only
            // TargetItemType and IsReciprocal use them.
            var categoryString = Translate.Text("Category");
            var productString = Translate.Text("Product");
            var oneWayString = Translate.Text("One-way");
            var twoWayString = Translate.Text("Two-way");
            var relationshipTargetItemName = string.IsNullOrWhiteSpace(relationshipInfo.TargetCategoryName) ? productString : categoryString;
            var relationshipItemType = string.IsNullOrWhiteSpace(relationshipInfo.TargetCategoryName) ? "Product" : "Category";
            var relationshipProperties = new Dictionary<string, string>();

            // Retrieve the target catalog item
            var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            var parentCatalog = catalogRepository.GetCatalog(relationshipInfo.TargetCatalogName);

            CatalogItem catalogItem = null;
            if (relationshipItemType == "Category")
            {
                // Categories are looked up by name and products by product id, and both calls pass
                // a null language.
                catalogItem = catalogRepository.GetCategory(relationshipInfo.TargetCatalogName, relationshipInfo.TargetCategoryName, null, true);
            }
            else
            {
                catalogItem = catalogRepository.GetProduct(relationshipInfo.TargetCatalogName, relationshipInfo.TargetProductId, null, true);
            }

            Item catalogItemSitecoreItem = null;
            Item parentCatalogSitecoreItem = null;

            // Figure out the real language name
            Language realLanguage;
            // A language string that does not parse falls back to the client language from
            // Sitecore's configuration state.
            if (!Language.TryParse(language, out realLanguage))
            {
                realLanguage = Language.Parse(Sitecore.Configuration.State.ClientLanguage);
            }

            // Force the language as specified in the request.
            if (catalogItem != null)
            {
                // ExternalId is formatted with "B", a braced GUID, which ID.Parse accepts; the
                // lookup gives the content item for the commerce object in the chosen language.
                catalogItemSitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(catalogItem.ExternalId.ToString("B")), realLanguage);
            }

            if (parentCatalog != null)
            {
                parentCatalogSitecoreItem = Context.ContentDatabase.GetItem(ID.Parse(parentCatalog.ExternalId.ToString("B")), realLanguage);
            }

            for (int index = 0; index < requestedProperties.Length; index++)
            {
                var property = requestedProperties[index];
                // Property names are compared ignoring case but written back under the request's
                // spelling. Each branch ends with continue, so each name gets exactly one value.
                if (property.Equals("TargetItemType", StringComparison.OrdinalIgnoreCase))
                {
                    relationshipProperties[property] = relationshipTargetItemName;
                    continue;
                }

                if (property.Equals("TargetItemId", StringComparison.OrdinalIgnoreCase))
                {
                    var relationshipTargetItemId = string.Empty;
                    if (catalogItemSitecoreItem != null)
                    {
                        // TargetItemId is a hyphenated GUID without braces (format "D"), unlike
                        // the braced ID strings used in other rows.
                        relationshipTargetItemId = catalogItemSitecoreItem.ID.Guid.ToString("D");
                    }

                    relationshipProperties[property] = relationshipTargetItemId;
                    continue;
                }

                if (property.Equals("TargetCatalogDisplayName", StringComparison.OrdinalIgnoreCase))
                {
                    var parentCatalogDisplayName = string.Empty;
                    if (parentCatalogSitecoreItem != null)
                    {
                        parentCatalogDisplayName = parentCatalogSitecoreItem.DisplayName;
                    }

                    relationshipProperties[property] = parentCatalogDisplayName;
                    continue;
                }

                if (property.Equals("RelationshipName", StringComparison.OrdinalIgnoreCase))
                {
                    // The relationship's name and description come straight from the relationship
                    // record, not from any content item.
                    relationshipProperties[property] = relationshipInfo.RelationshipName;
                    continue;
                }

                if (property.Equals("RelationshipDescription", StringComparison.OrdinalIgnoreCase))
                {
                    relationshipProperties[property] = relationshipInfo.RelationshipDescription;
                    continue;
                }

                if (property.Equals("IsReciprocal", StringComparison.OrdinalIgnoreCase))
                {
                    if (!relationshipInfo.IsRelationshipDescriptionNull() && relationshipInfo.IsReciprocal)
                    {
                        relationshipProperties[property] = twoWayString;
                    }
                    else
                    {
                        relationshipProperties[property] = oneWayString;
                    }

                    continue;
                }

                // Any other name is read as a field of the target's content item and defaults to
                // empty when the item or the field is missing.
                var value = string.Empty;
                if (catalogItemSitecoreItem != null)
                {
                    Field field = catalogItemSitecoreItem.Fields[property];
                    if (field != null)
                    {
                        value = field.Value;
                    }
                }

                relationshipProperties[property] = value;
            }

            // The icon is resolved from the relationship's ExternalId string through the id
            // overload, using Product or Category as the type.
            var toolsIcon = this.GetToolsIconForItem(relationshipInfo.ExternalId.ToString(), relationshipItemType);
            relationshipProperties["toolsIcon"] = toolsIcon;
            // itemId is a new random GUID on each call, not tied to the relationship, so each row
            // gets its own key.
            relationshipProperties["itemId"] = Guid.NewGuid().ToString();
            return relationshipProperties;
        }

        /// <summary>
        /// Gets the specified catalog item's path.
        /// </summary>
        /// <param name="id">The catalog identifier.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>The specified item's paths.</returns>
        private string GetClickPath(ID id, string itemType)
        {
            // Builds a pipe-delimited path of item ids. Catalog sets return only their own id.
            // When the request carries both clickPath and target, the id is appended to that path.
            // Otherwise the path is rebuilt from the content tree, walking up to but not including
            // a fixed root item; for root, C, K, P this gives "{C}|{K}|{P}".
            if (itemType == "CatalogSet")
            {
                return id.ToString();
            }

            var currentClickPath = WebUtil.GetFormValue("clickPath");
            var currentTarget = WebUtil.GetFormValue("target");
            var clickPath = string.Empty;
            // Both clickPath and target must be non-blank for the append path; if either is
            // missing, the path is rebuilt from the tree.
            if (!string.IsNullOrWhiteSpace(currentClickPath) && !string.IsNullOrWhiteSpace(currentTarget))
            {
                // Append the item's guid onto the existing clickpath
                clickPath = currentClickPath + "|" + id.ToString();
            }
            else
            {
                // Create a new clickpath
                var contentItemId = ID.Parse("{08BFB57F-DAC9-4B11-90C5-5D19647899EF}");
                // An item that is not found, or whose template is Image, gives an empty path.
                var item = Context.ContentDatabase.GetItem(id);

                // Make sure we're not processing an image item since they can show up as products
                if (item != null && !item.TemplateName.Equals("Image", StringComparison.Ordinal))
                {
                    List<string> itemIds = new List<string>();
                    // If the fixed root is never reached, the walk continues to the top of the
                    // tree, so the path then starts at the topmost ancestor.
                    while (item != null && !item.ID.Equals(contentItemId))
                    {
                        itemIds.Add(item.ID.ToString());
                        item = item.Parent;
                    }

                    // Ids are gathered from the leaf upward, so reversing puts them in order from
                    // the root down before they are joined.
                    itemIds.Reverse();
                    foreach (var tempId in itemIds)
                    {
                        if (string.IsNullOrWhiteSpace(clickPath))
                        {
                            clickPath = tempId;
                        }
                        else
                        {
                            clickPath = clickPath + "|" + tempId;
                        }
                    }
                }
            }

            return clickPath;
        }

        /// <summary>
        /// Returns an empty <see cref="QueryResponse"/> payload.
        /// </summary>
        /// <returns>The search results.</returns>
        private JsonResult GetEmptyJsonResponse()
        {
            // Early exits across the actions return this default-constructed QueryResponse.
            // GetItem instead returns JSON null, and GetItems an empty array.
            return this.Json(new QueryResponse());
        }
        #endregion
    }
}
