// Stand-in for the host platform's content search: an index configured under <contentSearch><indexes><index name
// database root> holds one document per language version of each item under its root (every field by lower-case name
// with '_' for spaces, plus itemid, name, _name, _displayname, _language, _template, _fullpath, _content and the
// computed fields the index lists); queries are LINQ over the documents as they are at the moment of the query.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.ContentSearch.Linq;
using Sitecore.ContentSearch.SearchTypes;
using Sitecore.ContentSearch.Security;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace Sitecore.ContentSearch
{
    public interface ISearchIndex
    {
        string Name { get; }

        IProviderSearchContext CreateSearchContext();

        IProviderSearchContext CreateSearchContext(SearchSecurityOptions options);
    }

    public interface IProviderSearchContext : IDisposable
    {
        IQueryable<TItem> GetQueryable<TItem>() where TItem : SearchResultItem, new();
    }

    /// <summary>
    /// A field whose value the index computes from the item (configured as &lt;computedField name type /&gt;).
    /// </summary>
    public interface IComputedIndexField
    {
        /// <summary>
        /// The value, or null for none.
        /// </summary>
        string ComputeFieldValue(Item item);
    }

    public static class ContentSearchManager
    {
        /// <summary>
        /// The configured index of that name; an unknown name throws.
        /// </summary>
        public static ISearchIndex GetIndex(string name)
        {
            var node = ConfigReader.Root.SelectSingleNode("contentSearch/indexes/index[@name='" + name + "']") as XmlElement;
            if (node == null)
                throw new InvalidOperationException("There is no index named " + name);
            return new ItemIndex(node);
        }
    }

    public class ItemIndex : ISearchIndex
    {
        private readonly XmlElement configuration;

        public ItemIndex(XmlElement configuration)
        {
            this.configuration = configuration;
        }

        public string Name
        {
            get { return this.configuration.GetAttribute("name"); }
        }

        public IProviderSearchContext CreateSearchContext()
        {
            return new ItemSearchContext(this.Documents());
        }

        /// <summary>
        /// The index keeps no access rights, so the options change nothing.
        /// </summary>
        public IProviderSearchContext CreateSearchContext(SearchSecurityOptions options)
        {
            return this.CreateSearchContext();
        }

        private List<Dictionary<string, string>> Documents()
        {
            var database = Database.GetDatabase(this.configuration.GetAttribute("database"));
            var root = database.GetItem(this.configuration.GetAttribute("root"));
            var computedFields = this.configuration.SelectNodes("computedField").OfType<XmlElement>()
                .ToDictionary(e => e.GetAttribute("name"), e => (IComputedIndexField)Activator.CreateInstance(Factory.GetType(e.GetAttribute("type"))));
            var documents = new List<Dictionary<string, string>>();
            if (root == null)
                return documents;
            // GetDescendants leaves out the root item itself, so the root gets no document here,
            // while the platform's crawler indexes the root item as well.
            foreach (var item in root.Axes.GetDescendants())
            {
                // GetVersions(false) yields only the versions in the item's own language, so other
                // languages of the item get no document in this stub, whereas the platform's
                // indexes take every language.
                foreach (var version in item.Versions.GetVersions(false))
                    documents.Add(Document(version, computedFields));
            }

            return documents;
        }

        private static Dictionary<string, string> Document(Item item, Dictionary<string, IComputedIndexField> computedFields)
        {
            var document = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var name in item.FieldNames)
                document[name.ToLowerInvariant().Replace(' ', '_')] = item[name];
            document["itemid"] = item.ID.ToString();
            document["name"] = item.Name;
            document["_name"] = item.Name;
            document["_displayname"] = item.DisplayName;
            document["_language"] = item.Language.Name;
            document["_template"] = item.TemplateID.ToString();
            document["_fullpath"] = item.FullPath;
            document["_database"] = item.Database.Name;
            document["_content"] = string.Join(" ", item.FieldNames.Select(n => item[n]).Where(v => !string.IsNullOrEmpty(v)));
            foreach (var field in computedFields)
            {
                var value = field.Value.ComputeFieldValue(item);
                if (value != null)
                    document[field.Key] = value;
            }

            return document;
        }
    }

    internal class ItemSearchContext : IProviderSearchContext
    {
        private readonly List<Dictionary<string, string>> documents;

        public ItemSearchContext(List<Dictionary<string, string>> documents)
        {
            this.documents = documents;
        }

        public IQueryable<TItem> GetQueryable<TItem>() where TItem : SearchResultItem, new()
        {
            var results = this.documents.Select(d => new TItem { Fields = d }).ToList().AsQueryable();
            return new SearchQuery<TItem>(new SearchQueryProvider(results.Provider), results.Expression);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A query over documents; runs as LINQ to objects, with the facet requests it carries taken out.
    /// </summary>
    internal class SearchQuery<T> : IOrderedQueryable<T>
    {
        public SearchQuery(SearchQueryProvider provider, Expression expression)
        {
            this.Provider = provider;
            this.Expression = expression;
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public Expression Expression { get; private set; }

        public IQueryProvider Provider { get; private set; }

        public IEnumerator<T> GetEnumerator()
        {
            return ((SearchQueryProvider)this.Provider).Inner.CreateQuery<T>(QueryableExtensions.WithoutFacets(this.Expression)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    internal class SearchQueryProvider : IQueryProvider
    {
        public SearchQueryProvider(IQueryProvider inner)
        {
            this.Inner = inner;
        }

        public IQueryProvider Inner { get; private set; }

        public IQueryable CreateQuery(Expression expression)
        {
            var elementType = expression.Type.GetInterfaces().Concat(new[] { expression.Type }).First(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(SearchQuery<>).MakeGenericType(elementType), this, expression);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new SearchQuery<TElement>(this, expression);
        }

        public object Execute(Expression expression)
        {
            return this.Inner.Execute(QueryableExtensions.WithoutFacets(expression));
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return this.Inner.Execute<TResult>(QueryableExtensions.WithoutFacets(expression));
        }
    }
}

namespace Sitecore.ContentSearch.Security
{
    public enum SearchSecurityOptions
    {
        Default,
        DisableSecurityCheck,
    }
}

namespace Sitecore.ContentSearch.SearchTypes
{
    /// <summary>
    /// One document of an index: its fields by name, and the item it was made from.
    /// </summary>
    public class SearchResultItem
    {
        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public ID ItemId
        {
            get { return ID.Parse(this["itemid"]); }
            set { this.Fields["itemid"] = value.ToString(); }
        }

        /// <summary>
        /// Where the document's item is: database, id and language, e.g. sitecore://master/{id}?lang=en.
        /// </summary>
        public string Uri
        {
            // Uri is a string in this stub, where the platform's SearchResultItem.Uri is an
            // ItemUri.
            get { return "sitecore://" + this["_database"] + "/" + this["itemid"] + "?lang=" + this["_language"]; }

            set
            {
                var uri = new System.Uri(value);
                this.Fields["_database"] = uri.Host;
                this.Fields["itemid"] = System.Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
                this.Fields["_language"] = System.Web.HttpUtility.ParseQueryString(uri.Query)["lang"];
            }
        }

        public string Name
        {
            get { return this["_name"]; }
        }

        public string Language
        {
            get { return this["_language"]; }
        }

        public ID TemplateId
        {
            get { return ID.Parse(this["_template"]); }
        }

        public string Content
        {
            get { return this["_content"]; }
        }

        public string Path
        {
            get { return this["_fullpath"]; }
        }

        /// <summary>
        /// The field's value, null when the document has none.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return this.Fields.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// The item in the document's language.
        /// </summary>
        public Item GetItem()
        {
            return Database.GetDatabase(this["_database"]).GetItem(this.ItemId, Globalization.Language.Parse(this.Language));
        }
    }
}

namespace Sitecore.ContentSearch.Linq
{
    public class FacetValue
    {
        public FacetValue(string name, int aggregateCount)
        {
            this.Name = name;
            this.AggregateCount = aggregateCount;
        }

        public string Name { get; private set; }

        public int AggregateCount { get; private set; }
    }

    public class FacetCategory
    {
        public FacetCategory(string name, List<FacetValue> values)
        {
            this.Name = name;
            this.Values = values;
        }

        public string Name { get; private set; }

        public List<FacetValue> Values { get; private set; }
    }

    public class FacetResults
    {
        public List<FacetCategory> Categories { get; } = new List<FacetCategory>();
    }

    public class SearchResults<TSource>
    {
        public SearchResults(List<TSource> hits, int totalSearchResults, FacetResults facets)
        {
            this.Hits = hits;
            this.TotalSearchResults = totalSearchResults;
            this.Facets = facets;
        }

        /// <summary>
        /// The documents of the query, paged as asked.
        /// </summary>
        public List<TSource> Hits { get; private set; }

        /// <summary>
        /// How many documents match, paging aside.
        /// </summary>
        public int TotalSearchResults { get; private set; }

        public FacetResults Facets { get; private set; }
    }

    public static class QueryableExtensions
    {
        private static readonly MethodInfo FacetOnMethod = typeof(QueryableExtensions).GetMethod("FacetOn");

        /// <summary>
        /// Asks GetResults for the counts of the field's values (values separated by '|' count one by one).
        /// </summary>
        public static IQueryable<TSource> FacetOn<TSource>(this IQueryable<TSource> source, string fieldName)
        {
            return source.Provider.CreateQuery<TSource>(Expression.Call(null, FacetOnMethod.MakeGenericMethod(typeof(TSource)), source.Expression, Expression.Constant(fieldName)));
        }

        /// <summary>
        /// Runs the query: its page of hits, the number of matches without paging (Skip and Take left out), and
        /// the counts of the faceted fields' values among those matches.
        /// </summary>
        public static SearchResults<TSource> GetResults<TSource>(this IQueryable<TSource> source) where TSource : SearchResultItem
        {
            var hits = source.ToList();
            var unpaged = source.Provider.CreateQuery<TSource>(new Unpaging().Visit(source.Expression)).ToList();
            var facets = new FacetResults();
            foreach (var field in FacetFields(source.Expression).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                var values = unpaged.SelectMany(d => (d[field] ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    .GroupBy(v => v, StringComparer.OrdinalIgnoreCase).Select(g => new FacetValue(g.Key, g.Count())).OrderByDescending(v => v.AggregateCount).ToList();
                facets.Categories.Add(new FacetCategory(field, values));
            }

            // Hits here holds the documents themselves, whereas the platform's SearchResults.Hits
            // holds SearchHit objects that wrap each document together with its score.
            return new SearchResults<TSource>(hits, unpaged.Count, facets);
        }

        internal static Expression WithoutFacets(Expression expression)
        {
            return new FacetRemover().Visit(expression);
        }

        private static IEnumerable<string> FacetFields(Expression expression)
        {
            var call = expression as MethodCallExpression;
            if (call == null)
                return Enumerable.Empty<string>();
            var own = call.Method.IsGenericMethod && call.Method.GetGenericMethodDefinition() == FacetOnMethod ? new[] { (string)((ConstantExpression)call.Arguments[1]).Value } : new string[0];
            return own.Concat(call.Arguments.Count > 0 ? FacetFields(call.Arguments[0]) : Enumerable.Empty<string>());
        }

        private class FacetRemover : ExpressionVisitor
        {
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                return node.Method.IsGenericMethod && node.Method.GetGenericMethodDefinition() == FacetOnMethod ? this.Visit(node.Arguments[0]) : base.VisitMethodCall(node);
            }
        }

        private class Unpaging : ExpressionVisitor
        {
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                return node.Method.DeclaringType == typeof(Queryable) && (node.Method.Name == "Skip" || node.Method.Name == "Take") ? this.Visit(node.Arguments[0]) : base.VisitMethodCall(node);
            }
        }
    }
}
