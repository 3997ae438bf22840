// Stand-in for the catalog-server connector's search: the search manager that puts facets, sorting and paging on a
// content search query, the catalog search result types, facet configuration items, and the computed index fields
// commercesearchitemtype and commerceancestorids.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
using Sitecore.ContentSearch;
using Sitecore.ContentSearch.Linq;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Commerce.Connect.CommerceServer.Search
{
    public interface ICommerceSearchManager
    {
        ISearchIndex GetIndex(string databaseName);

        void AddToIndexingQueue(ID itemId, Database database);

        IQueryable<T> AddSearchOptionsToQuery<T>(IQueryable<T> query, CommerceSearchOptions searchOptions) where T : SearchResultItem;
    }

    public class CommerceSearchManager : ICommerceSearchManager
    {
        /// <summary>
        /// The catalog index of the database, commerce_products_&lt;database&gt;_index.
        /// </summary>
        public ISearchIndex GetIndex(string databaseName)
        {
            return ContentSearchManager.GetIndex("commerce_products_" + databaseName + "_index");
        }

        /// <summary>
        /// The content search reads the items at each query, so a changed item is found as it is without waiting.
        /// </summary>
        public void AddToIndexingQueue(ID itemId, Database database)
        {
        }

        /// <summary>
        /// Keeps the documents that have one of the values asked for each facet, asks for the counts of every facet
        /// field, then sorts and pages when the options say so.
        /// </summary>
        public IQueryable<T> AddSearchOptionsToQuery<T>(IQueryable<T> query, CommerceSearchOptions searchOptions) where T : SearchResultItem
        {
            foreach (var facet in searchOptions.FacetFields ?? Enumerable.Empty<CommerceQueryFacet>())
            {
                var name = facet.Name;
                var values = facet.Values.ToList();
                if (values.Count > 0)
                    query = query.Where(d => (d[name] ?? string.Empty).Split('|').Any(v => values.Contains(v)));
                query = query.FacetOn(name);
            }

            if (!string.IsNullOrWhiteSpace(searchOptions.SortField))
            {
                var field = searchOptions.SortField;
                query = searchOptions.SortDirection == CommerceConstants.SortDirection.Descending
                    ? query.OrderByDescending(d => Number(d, field)).ThenByDescending(d => d[field])
                    : query.OrderBy(d => Number(d, field)).ThenBy(d => d[field]);
            }

            if (searchOptions.NumberOfItemsToReturn > 0)
                query = query.Skip(searchOptions.StartPageIndex * searchOptions.NumberOfItemsToReturn).Take(searchOptions.NumberOfItemsToReturn);
            return query;
        }

        /// <summary>
        /// The document's value as a number when the field is a number field (Integer or Number) of its item's
        /// template, as the index keeps those; null otherwise, so that other fields sort as text.
        /// </summary>
        private static decimal? Number(SearchResultItem document, string field)
        {
            decimal number;
            var type = document.GetItem()?.Template?.Fields.FirstOrDefault(f => string.Equals(f.Name.Replace(' ', '_'), field, StringComparison.OrdinalIgnoreCase))?.Type;
            return (type == "Integer" || type == "Number") && decimal.TryParse(document[field], NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number : (decimal?)null;
        }
    }

    /// <summary>
    /// The kind of a catalog item: Catalog, VirtualCatalog, CatalogSet, Category, Product or Variant.
    /// </summary>
    public class CommerceSearchItemTypeField : IComputedIndexField
    {
        public string ComputeFieldValue(Item item)
        {
            var kinds = new[]
            {
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate, "Catalog"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate, "VirtualCatalog"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceStaticCatalogSetTemplate, "CatalogSet"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceDynamicCatalogSetTemplate, "CatalogSet"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate, "Category"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate, "Category"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceProductTemplate, "Product"),
                Tuple.Create(CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate, "Variant"),
            };
            return kinds.Where(k => item.Database.InheritsFrom(item.TemplateID, k.Item1)).Select(k => k.Item2).FirstOrDefault();
        }
    }

    /// <summary>
    /// The parent categories of a category or product (ids without braces, '|'), 32 zeros for a root entry.
    /// </summary>
    public class CommerceAncestorIdsField : IComputedIndexField
    {
        public string ComputeFieldValue(Item item)
        {
            if (!CatalogStore.IsCategory(item) && !CatalogStore.IsProduct(item))
                return null;
            var parents = CatalogStore.ParentCategories(item);
            return parents.Count == 0 ? ID.Null.Guid.ToString("N") : string.Join("|", parents.Select(p => p.ID.Guid.ToString("N")));
        }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Search.Models
{
    public class CommerceSearchOptions
    {
        public CommerceSearchOptions()
        {
        }

        public CommerceSearchOptions(int numberOfItemsToReturn, int startPageIndex)
        {
            this.NumberOfItemsToReturn = numberOfItemsToReturn;
            this.StartPageIndex = startPageIndex;
        }

        /// <summary>
        /// The page size; 0 returns every document.
        /// </summary>
        public int NumberOfItemsToReturn { get; set; }

        public int StartPageIndex { get; set; }

        public string SortField { get; set; }

        public CommerceConstants.SortDirection SortDirection { get; set; }

        public IEnumerable<CommerceQueryFacet> FacetFields { get; set; }
    }

    /// <summary>
    /// A facet: the index field, its label, and the values asked for.
    /// </summary>
    public class CommerceQueryFacet
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public List<string> Values { get; } = new List<string>();
    }

    /// <summary>
    /// A facet configuration item: fields FieldName, DisplayName, IsFacet and IsEnabled ("1").
    /// </summary>
    public class CommerceFacetItem
    {
        private readonly Item item;

        public CommerceFacetItem(Item item)
        {
            this.item = item;
        }

        public bool IsFacet
        {
            get { return this.item["IsFacet"] == "1"; }
        }

        public bool IsEnabled
        {
            get { return this.item["IsEnabled"] == "1"; }
        }

        public string FieldName
        {
            get { return this.item["FieldName"]; }
        }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(this.item["DisplayName"]) ? this.item.DisplayName : this.item["DisplayName"]; }
        }
    }

    public class BaseCommerceSearchResultItem : SearchResultItem
    {
        public string CommerceSearchItemType
        {
            get { return this["commercesearchitemtype"]; }
        }

        public string CatalogName
        {
            get { return this["catalogname"]; }
            set { this.Fields["catalogname"] = value; }
        }

        /// <summary>
        /// The document's value of the field (any case), "" when it has none.
        /// </summary>
        public string SafeGetFieldValue(string fieldName)
        {
            return this[fieldName] ?? string.Empty;
        }
    }

    public class CommerceBaseCatalogSearchResultItem : BaseCommerceSearchResultItem
    {
        /// <summary>
        /// The parent categories; the null id for a root entry.
        /// </summary>
        public IEnumerable<ID> CommerceAncestorIds
        {
            get { return (this["commerceancestorids"] ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(i => new ID(Guid.Parse(i))).ToList(); }
        }
    }

    public class CommerceProductSearchResultItem : CommerceBaseCatalogSearchResultItem
    {
    }
}
