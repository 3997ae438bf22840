// Stand-in for the catalog server: one in-memory store whose catalog data are the items under the catalogs root of
// the master database. Item ID = entity ExternalId; item name = catalog or category name, product or variant id;
// fields = properties (CatalogName among them). Categories and products sit under the catalog item or under their
// first parent category, further parent categories are listed in the field ParentCategories (ids, '|'); variants
// are the children of their product. A parent keeps its children's ranks in its field ChildRanks ("{id}=rank|..."),
// an item its relationships in RelationshipList, a custom catalog its rules in CatalogRules. Adding, saving or
// deleting such an item changes the entity, and the other way round.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using Sitecore;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Extensions;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace CommerceServer.Core
{
    public class EntityDoesNotExistException : Exception
    {
        public EntityDoesNotExistException(string message) : base(message)
        {
        }
    }
}

namespace CommerceServer.Core.Catalog
{
    public enum CatalogClassTypes
    {
        CategoryClass,
        ProductClass,
    }

    public enum StockStatus
    {
        Enabled,
        Disabled,
        InStock,
        OutOfStock,
        PreOrderable,
        BackOrderable,
    }

    public enum CatalogPricingRuleType
    {
        NoPriceChange,
        ForceAmount,
        AddFixedAmount,
        PercentageMultiplier,
    }

    public class CatalogException : Exception
    {
        public CatalogException()
        {
        }

        public CatalogException(string message) : base(message)
        {
        }
    }

    public class CatalogRemoveException : CatalogException
    {
        public CatalogRemoveException(string message) : base(message)
        {
        }
    }

    public class ValidationException : CatalogException
    {
        public ValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The store: the catalog items of the master database.
    /// </summary>
    internal static class CatalogStore
    {
        internal static Database Database
        {
            get { return Database.GetDatabase("master"); }
        }

        internal static Language LanguageOf(string cultureOrLanguage)
        {
            return string.IsNullOrEmpty(cultureOrLanguage) ? Context.Language : Language.Parse(CommerceUtility.ConvertCultureToLanguage(cultureOrLanguage));
        }

        internal static bool Is(Item item, ID template)
        {
            return item != null && item.Database.InheritsFrom(item.TemplateID, template);
        }

        internal static bool IsCategory(Item item)
        {
            return Is(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate) || Is(item, CommerceConstants.KnownTemplateIds.CommerceDynamicCategoryTemplate);
        }

        internal static bool IsProduct(Item item)
        {
            return Is(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate);
        }

        internal static bool IsCatalog(Item item)
        {
            return Is(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate) || Is(item, CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate);
        }

        internal static Item GetCatalogItem(string catalogName, Language language)
        {
            var root = Database.GetItem(CommerceConstants.KnownItemIds.CatalogsItem, language);
            return root?.Children.FirstOrDefault(c => IsCatalog(c) && string.Equals(c.Name, catalogName, StringComparison.OrdinalIgnoreCase));
        }

        internal static ProductCatalog GetCatalog(string catalogName, Language language)
        {
            var item = GetCatalogItem(catalogName, language);
            return item == null ? null : Is(item, CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate) ? new VirtualCatalog(item) : new ProductCatalog(item);
        }

        /// <summary>
        /// The categories and products of a catalog, at any depth.
        /// </summary>
        internal static IEnumerable<Item> Entries(Item catalog)
        {
            return catalog.Children.Where(c => IsCategory(c) || IsProduct(c)).SelectMany(c => new[] { c }.Concat(Entries(c)));
        }

        internal static Item FindEntry(string catalogName, string name, bool category, Language language)
        {
            var catalog = GetCatalogItem(catalogName, language);
            return catalog == null ? null : Entries(catalog).FirstOrDefault(e => (category ? IsCategory(e) : IsProduct(e)) && string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The categories an entry belongs to: the category it sits under, then those of its ParentCategories field.
        /// </summary>
        internal static List<Item> ParentCategories(Item entry)
        {
            var parents = new List<Item>();
            if (IsCategory(entry.Parent))
                parents.Add(entry.Parent);
            parents.AddRange(Ids(entry["ParentCategories"]).Select(i => entry.Database.GetItem(i, entry.Language)).Where(i => i != null && parents.All(p => p.ID != i.ID)));
            return parents;
        }

        /// <summary>
        /// The categories (or products) directly in a category, or in a catalog when none is their parent.
        /// </summary>
        internal static List<Item> Children(Item parent, bool categories)
        {
            var catalog = IsCatalog(parent) ? parent : parent.Axes.SelectSingleItem("ancestor-or-self::*[contains('" + CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate + CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate + "', @@templateid)]");
            Func<Item, bool> isChild = e => IsCatalog(parent) ? ParentCategories(e).Count == 0 : ParentCategories(e).Any(p => p.ID == parent.ID);
            return Entries(catalog).Where(e => (categories ? IsCategory(e) : IsProduct(e)) && isChild(e)).ToList();
        }

        internal static IEnumerable<ID> Ids(string value)
        {
            return value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID).Select(i => new ID(i));
        }

        internal static Dictionary<Guid, int> Ranks(Item parent)
        {
            return parent["ChildRanks"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split('='))
                .Where(p => p.Length == 2 && ID.IsID(p[0])).ToDictionary(p => new ID(p[0]).Guid, p => int.Parse(p[1], CultureInfo.InvariantCulture));
        }

        internal static void SaveRanks(Item parent, CatalogItemsDataSet.CatalogItemsDataTable rows)
        {
            var ranks = Ranks(parent);
            foreach (CatalogItemsDataSet.CatalogItem row in rows)
                ranks[row.ExternalId] = row.Rank;
            parent.Editing.BeginEdit();
            parent["ChildRanks"] = string.Join("|", ranks.Select(r => new ID(r.Key) + "=" + r.Value.ToString(CultureInfo.InvariantCulture)));
            parent.Editing.EndEdit();
        }

        /// <summary>
        /// Items deleted from a catalog, by catalog name, until the catalog's deleted items are purged.
        /// </summary>
        internal static readonly Dictionary<string, List<ItemData>> Deleted = new Dictionary<string, List<ItemData>>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// One relationship as the source item's RelationshipList field keeps it: a query string per relationship
    /// (id, to, name, description, rank, reciprocal), separated by '|'.
    /// </summary>
    internal class StoredRelationship
    {
        public Guid Id { get; set; }

        public Guid To { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Rank { get; set; }

        public bool Reciprocal { get; set; }

        internal static List<StoredRelationship> Read(string value)
        {
            return value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(HttpUtility.ParseQueryString).Select(q => new StoredRelationship
            {
                Id = Guid.Parse(q["id"]),
                To = Guid.Parse(q["to"]),
                Name = q["name"],
                Description = q["description"],
                Rank = int.Parse(q["rank"] ?? "0", CultureInfo.InvariantCulture),
                Reciprocal = q["reciprocal"] == "1",
            }).ToList();
        }

        internal static string Write(IEnumerable<StoredRelationship> relationships)
        {
            return string.Join("|", relationships.Select(r => "id=" + r.Id + "&to=" + r.To + "&name=" + HttpUtility.UrlEncode(r.Name)
                + (r.Description == null ? string.Empty : "&description=" + HttpUtility.UrlEncode(r.Description))
                + "&rank=" + r.Rank.ToString(CultureInfo.InvariantCulture) + (r.Reciprocal ? "&reciprocal=1" : string.Empty)));
        }
    }

    public class ProductCatalog
    {
        internal ProductCatalog(Item item)
        {
            this.Item = item;
        }

        public string Name
        {
            get { return this.Item.Name; }
        }

        public Guid ExternalId
        {
            get { return this.Item.ID.Guid; }
        }

        public bool IsVirtualCatalog
        {
            get { return this is VirtualCatalog; }
        }

        internal Item Item { get; private set; }

        /// <summary>
        /// The catalog's property (its item's field) of that name, null when it has none.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Property")]
        public object this[string propertyName]
        {
            get { return this.HasProperty(propertyName) ? this.Item[propertyName] : null; }
        }

        public bool HasProperty(string propertyName)
        {
            return this.Item.FieldNames.Contains(propertyName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The catalog's top level: its root categories and root products.
        /// </summary>
        public Category GetRootCategory()
        {
            return new StaticCategory(this.Item);
        }

        /// <summary>
        /// Deletes the category of that name from the catalog; its subcategories and products move up to where it was.
        /// </summary>
        public void DeleteCategory(string categoryName)
        {
            var category = CatalogStore.FindEntry(this.Name, categoryName, true, this.Item.Language);
            if (category == null)
                throw new CatalogException("The category " + categoryName + " does not exist in catalog " + this.Name + ".");
            foreach (var child in category.Children.ToList())
                child.MoveTo(category.Parent);
            category.DeleteAsCatalogItem();
        }

        /// <summary>
        /// Drops the items deleted from this catalog for good.
        /// </summary>
        public void PurgeDeletedItems()
        {
            lock (CatalogStore.Deleted)
                CatalogStore.Deleted.Remove(this.Name);
        }

        /// <summary>
        /// The body is empty in this stub, so saving a plain catalog changes nothing. Commerce
        /// Server's ProductCatalog.Save persists the catalog's changed properties, while here
        /// catalog properties are item fields read straight from the catalog item.
        /// </summary>
        public virtual void Save()
        {
        }
    }

    public abstract class CatalogRule
    {
        public string CatalogName { get; set; }

        public string CategoryName { get; set; }

        public string ProductId { get; set; }

        public string VariantId { get; set; }
    }

    public class VirtualCatalogRule : CatalogRule
    {
        public bool IsExclusionRule { get; set; }
    }

    public class PricingRule : CatalogRule
    {
        public decimal PriceChange { get; set; }

        public CatalogPricingRuleType CatalogPricingRuleType { get; set; }
    }

    /// <summary>
    /// A custom catalog: built from rules that include or exclude catalogs, categories, products and variants of
    /// source catalogs, and that change prices. Save keeps the rules (field CatalogRules) and the source catalogs
    /// (field "Source Catalogs", names separated by '|'); changed rules need a rebuild.
    /// </summary>
    public partial class VirtualCatalog : ProductCatalog
    {
        internal VirtualCatalog(Item item) : base(item)
        {
            foreach (var rule in item["CatalogRules"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Select(HttpUtility.ParseQueryString))
            {
                if (rule["price"] == null)
                    this.VirtualCatalogRules.Add(Fill(new VirtualCatalogRule { IsExclusionRule = rule["exclude"] == "1" }, rule));
                else
                    this.PriceRules.Add(Fill(new PricingRule { CatalogPricingRuleType = (CatalogPricingRuleType)Enum.Parse(typeof(CatalogPricingRuleType), rule["price"]), PriceChange = decimal.Parse(rule["change"], CultureInfo.InvariantCulture) }, rule));
            }
        }

        public List<VirtualCatalogRule> VirtualCatalogRules { get; } = new List<VirtualCatalogRule>();

        public List<PricingRule> PriceRules { get; } = new List<PricingRule>();

        /// <summary>
        /// The catalogs the rules draw from.
        /// </summary>
        public IEnumerable<ProductCatalog> SourceCatalogs
        {
            get { return this.VirtualCatalogRules.Select(r => r.CatalogName).Distinct(StringComparer.OrdinalIgnoreCase).Select(n => CatalogStore.GetCatalog(n, this.Item.Language)).Where(c => c != null).ToList(); }
        }

        public void AddVirtualCatalogRule(string catalogName, string categoryName, string productId, string variantId, bool isExclusionRule)
        {
            this.VirtualCatalogRules.Add(new VirtualCatalogRule { CatalogName = catalogName, CategoryName = categoryName, ProductId = productId, VariantId = variantId, IsExclusionRule = isExclusionRule });
        }

        public void RemoveVirtualCatalogRule(string catalogName, string categoryName, string productId, string variantId)
        {
            this.VirtualCatalogRules.RemoveAll(r => Matches(r, catalogName, categoryName, productId, variantId));
        }

        public void AddPriceRule(string catalogName, string categoryName, string productId, string variantId, CatalogPricingRuleType ruleType, decimal priceChange)
        {
            this.PriceRules.Add(new PricingRule { CatalogName = catalogName, CategoryName = categoryName, ProductId = productId, VariantId = variantId, CatalogPricingRuleType = ruleType, PriceChange = priceChange });
        }

        public void RemovePriceRule(string catalogName, string categoryName, string productId, string variantId)
        {
            this.PriceRules.RemoveAll(r => Matches(r, catalogName, categoryName, productId, variantId));
        }

        /// <summary>
        /// Keeps the rules; a rule must name a catalog that exists.
        /// </summary>
        public override void Save()
        {
            var missing = this.VirtualCatalogRules.Cast<CatalogRule>().Concat(this.PriceRules).FirstOrDefault(r => CatalogStore.GetCatalogItem(r.CatalogName, this.Item.Language) == null);
            if (missing != null)
                throw new ValidationException("The catalog " + missing.CatalogName + " does not exist.");
            var rules = this.VirtualCatalogRules.Select(r => Write(r) + (r.IsExclusionRule ? "&exclude=1" : string.Empty))
                .Concat(this.PriceRules.Select(r => Write(r) + "&price=" + r.CatalogPricingRuleType + "&change=" + r.PriceChange.ToString(CultureInfo.InvariantCulture)));
            this.Item.Editing.BeginEdit();
            this.Item["CatalogRules"] = string.Join("|", rules);
            this.Item["Source Catalogs"] = string.Join("|", this.SourceCatalogs.Select(c => c.Name));
            this.Item["RebuildStatus"] = NeedsRebuild;
            this.Item.Editing.EndEdit();
        }

        private static T Fill<T>(T rule, NameValueCollection values) where T : CatalogRule
        {
            rule.CatalogName = values["catalog"] ?? string.Empty;
            rule.CategoryName = values["category"] ?? string.Empty;
            rule.ProductId = values["product"] ?? string.Empty;
            rule.VariantId = values["variant"] ?? string.Empty;
            return rule;
        }

        private static string Write(CatalogRule rule)
        {
            return "catalog=" + HttpUtility.UrlEncode(rule.CatalogName) + "&category=" + HttpUtility.UrlEncode(rule.CategoryName) + "&product=" + HttpUtility.UrlEncode(rule.ProductId) + "&variant=" + HttpUtility.UrlEncode(rule.VariantId);
        }

        private static bool Matches(CatalogRule rule, string catalogName, string categoryName, string productId, string variantId)
        {
            return rule.CatalogName == catalogName && (rule.CategoryName ?? string.Empty) == (categoryName ?? string.Empty) && (rule.ProductId ?? string.Empty) == (productId ?? string.Empty) && (rule.VariantId ?? string.Empty) == (variantId ?? string.Empty);
        }
    }

    /// <summary>
    /// A category, product or variant of a catalog; Save keeps the ranks changed in its data sets.
    /// </summary>
    public abstract class CatalogItem
    {
        private CatalogRelationshipsDataSet relatedCategories;

        private CatalogRelationshipsDataSet relatedProducts;

        internal CatalogItem(Item item)
        {
            this.Item = item;
        }

        public Guid ExternalId
        {
            get { return this.Item.ID.Guid; }
        }

        public string Name
        {
            get { return this.Item.Name; }
        }

        public string CatalogName
        {
            get { return this.Item["CatalogName"]; }
        }

        public string DisplayName
        {
            get { return this.Item.DisplayName; }
        }

        /// <summary>
        /// The item's property (its item's field) of that name, null when it has none.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Property")]
        public object this[string propertyName]
        {
            get { return this.Item.FieldNames.Contains(propertyName, StringComparer.OrdinalIgnoreCase) ? this.Item[propertyName] : null; }
        }

        public CatalogRelationshipsDataSet RelatedCategories
        {
            get { return this.relatedCategories ?? (this.relatedCategories = CatalogRelationshipsDataSet.Of(this.Item, true)); }
        }

        public CatalogRelationshipsDataSet RelatedProducts
        {
            get { return this.relatedProducts ?? (this.relatedProducts = CatalogRelationshipsDataSet.Of(this.Item, false)); }
        }

        /// <summary>
        /// The related categories, two-way relationships that other items made to this one included (the store keeps
        /// both ends of those).
        /// </summary>
        public CatalogRelationshipsDataSet RelatedCategoriesQueryReciprocal
        {
            get { return CatalogRelationshipsDataSet.Of(this.Item, true); }
        }

        public CatalogRelationshipsDataSet RelatedProductsQueryReciprocal
        {
            get { return CatalogRelationshipsDataSet.Of(this.Item, false); }
        }

        internal Item Item { get; private set; }

        public virtual void Save()
        {
            if (this.relatedCategories == null && this.relatedProducts == null)
                return;
            var ranks = this.RelatedCategories.CatalogRelationships.Concat(this.RelatedProducts.CatalogRelationships).ToDictionary(r => r.ExternalId, r => r.Rank);
            var stored = StoredRelationship.Read(this.Item["RelationshipList"]);
            stored.ForEach(r => r.Rank = ranks.ContainsKey(r.Id) ? ranks[r.Id] : r.Rank);
            this.Item.Editing.BeginEdit();
            this.Item["RelationshipList"] = StoredRelationship.Write(stored);
            this.Item.Editing.EndEdit();
        }
    }

    public class Category : CatalogItem
    {
        private CategoryCollection childCategories;

        private ProductCollection childProducts;

        internal Category(Item item) : base(item)
        {
        }

        public CategoryCollection ChildCategories
        {
            get { return this.childCategories ?? (this.childCategories = new CategoryCollection(this.Item)); }
        }

        public ProductCollection ChildProducts
        {
            get { return this.childProducts ?? (this.childProducts = new ProductCollection(this.Item)); }
        }

        public override void Save()
        {
            base.Save();
            if (this.childCategories != null)
                CatalogStore.SaveRanks(this.Item, this.childCategories.DataSet.CatalogItems);
            if (this.childProducts != null)
                CatalogStore.SaveRanks(this.Item, this.childProducts.DataSet.CatalogItems);
        }
    }

    /// <summary>
    /// A category whose children are listed, not computed; a catalog's root category is the catalog item itself.
    /// </summary>
    public class StaticCategory : Category
    {
        internal StaticCategory(Item item) : base(item)
        {
        }
    }

    public class Product : CatalogItem
    {
        internal Product(Item item) : base(item)
        {
        }
    }

    public class ProductFamily : Product
    {
        private VariantCollection variants;

        internal ProductFamily(Item item) : base(item)
        {
        }

        public VariantCollection Variants
        {
            get { return this.variants ?? (this.variants = new VariantCollection(this.Item)); }
        }

        public override void Save()
        {
            base.Save();
            if (this.variants != null)
                CatalogStore.SaveRanks(this.Item, this.variants.DataSet.CatalogItems);
        }
    }

    public class Variant : CatalogItem
    {
        internal Variant(Item item) : base(item)
        {
        }

        public string VariantId
        {
            get { return this.Item.Name; }
        }
    }

    /// <summary>
    /// Children of a parent with their ranks, as entities and as a data set, in rank order.
    /// </summary>
    public abstract class CatalogItemCollection<T> : IEnumerable<T> where T : CatalogItem
    {
        private readonly List<Item> items;

        internal CatalogItemCollection(Item parent, List<Item> items, Func<Item, T> entity)
        {
            var ranks = CatalogStore.Ranks(parent);
            this.items = items.OrderBy(i => ranks.ContainsKey(i.ID.Guid) ? ranks[i.ID.Guid] : 0).ToList();
            this.Entities = this.items.Select(entity).ToList();
            this.DataSet = new CatalogItemsDataSet();
            foreach (var item in this.items)
            {
                var row = this.DataSet.CatalogItems.NewCatalogItemsRow();
                row.ExternalId = item.ID.Guid;
                row.Rank = ranks.ContainsKey(item.ID.Guid) ? ranks[item.ID.Guid] : 0;
                row[typeof(T) == typeof(Category) ? "CategoryName" : typeof(T) == typeof(Variant) ? "VariantID" : "ProductID"] = item.Name;
                row["DisplayName"] = item.DisplayName;
                this.DataSet.CatalogItems.Rows.Add(row);
            }

            this.DataSet.AcceptChanges();
        }

        public CatalogItemsDataSet DataSet { get; private set; }

        public int Count
        {
            get { return this.Entities.Count; }
        }

        private List<T> Entities { get; set; }

        public IEnumerator<T> GetEnumerator()
        {
            return this.Entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    public class CategoryCollection : CatalogItemCollection<Category>
    {
        internal CategoryCollection(Item parent) : base(parent, CatalogStore.Children(parent, true), i => new StaticCategory(i))
        {
        }
    }

    public class ProductCollection : CatalogItemCollection<Product>
    {
        internal ProductCollection(Item parent) : base(parent, CatalogStore.Children(parent, false), CatalogRepositoryEntities.Product)
        {
        }
    }

    public class VariantCollection : CatalogItemCollection<Variant>
    {
        internal VariantCollection(Item product) : base(product, product.Children.ToList(), i => new Variant(i))
        {
        }
    }

    internal static class CatalogRepositoryEntities
    {
        /// <summary>
        /// A product family when the product has variants or a variant template, a plain product otherwise.
        /// </summary>
        internal static Product Product(Item item)
        {
            return item.HasChildren || item.Database.GetTemplate(item.Template.FullName + "Variant") != null ? new ProductFamily(item) : new Product(item);
        }
    }

    /// <summary>
    /// Catalog items with their ranks: columns CategoryName, ProductID, VariantID, DisplayName, ExternalId, Rank.
    /// </summary>
    public class CatalogItemsDataSet : DataSet
    {
        public CatalogItemsDataSet()
        {
            this.Tables.Add(this.CatalogItems);
        }

        public CatalogItemsDataTable CatalogItems { get; } = new CatalogItemsDataTable();

        public class CatalogItemsDataTable : TypedTableBase<CatalogItem>
        {
            public CatalogItemsDataTable()
            {
                this.TableName = "CatalogItems";
                this.Columns.Add("CategoryName", typeof(string));
                this.Columns.Add("ProductID", typeof(string));
                this.Columns.Add("VariantID", typeof(string));
                this.Columns.Add("DisplayName", typeof(string));
                this.Columns.Add("ExternalId", typeof(Guid));
                this.Columns.Add("Rank", typeof(int));
            }

            public int Count
            {
                get { return this.Rows.Count; }
            }

            public CatalogItem this[int index]
            {
                get { return (CatalogItem)this.Rows[index]; }
            }

            public CatalogItem NewCatalogItemsRow()
            {
                return (CatalogItem)this.NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(CatalogItem);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CatalogItem(builder);
            }
        }

        public class CatalogItem : DataRow
        {
            internal CatalogItem(DataRowBuilder builder) : base(builder)
            {
            }

            public Guid ExternalId
            {
                get { return (Guid)this["ExternalId"]; }
                set { this["ExternalId"] = value; }
            }

            public int Rank
            {
                get { return (int)this["Rank"]; }
                set { this["Rank"] = value; }
            }
        }
    }

    /// <summary>
    /// Relationships of one item: columns RelationshipName, RelationshipDescription, TargetCatalog, CategoryName,
    /// ProductId, DisplayName, ExternalId, Rank, IsReciprocal; rows in rank order.
    /// </summary>
    public class CatalogRelationshipsDataSet : DataSet
    {
        public CatalogRelationshipsDataSet()
        {
            this.Tables.Add(this.CatalogRelationships);
        }

        public CatalogRelationshipsDataTable CatalogRelationships { get; } = new CatalogRelationshipsDataTable();

        /// <summary>
        /// The item's relationships to categories, or to products, read from its RelationshipList field.
        /// </summary>
        internal static CatalogRelationshipsDataSet Of(Item item, bool toCategories)
        {
            var dataSet = new CatalogRelationshipsDataSet();
            foreach (var stored in StoredRelationship.Read(item["RelationshipList"]).OrderBy(r => r.Rank))
            {
                var target = item.Database.GetItem(new ID(stored.To), item.Language);
                if (target == null || CatalogStore.IsCategory(target) != toCategories)
                    continue;
                var row = (CatalogRelationship)dataSet.CatalogRelationships.NewRow();
                row["RelationshipName"] = stored.Name;
                row["RelationshipDescription"] = (object)stored.Description ?? DBNull.Value;
                row["TargetCatalog"] = target["CatalogName"];
                row["CategoryName"] = toCategories ? target.Name : string.Empty;
                row["ProductId"] = toCategories ? string.Empty : target.Name;
                row["DisplayName"] = target.DisplayName;
                row["ExternalId"] = stored.Id;
                row["Rank"] = stored.Rank;
                row["IsReciprocal"] = stored.Reciprocal;
                dataSet.CatalogRelationships.Rows.Add(row);
            }

            dataSet.AcceptChanges();
            return dataSet;
        }

        public class CatalogRelationshipsDataTable : TypedTableBase<CatalogRelationship>
        {
            public CatalogRelationshipsDataTable()
            {
                this.TableName = "CatalogRelationships";
                this.Columns.Add("RelationshipName", typeof(string));
                this.Columns.Add("RelationshipDescription", typeof(string));
                this.Columns.Add("TargetCatalog", typeof(string));
                this.Columns.Add("CategoryName", typeof(string));
                this.Columns.Add("ProductId", typeof(string));
                this.Columns.Add("DisplayName", typeof(string));
                this.Columns.Add("ExternalId", typeof(Guid));
                this.Columns.Add("Rank", typeof(int));
                this.Columns.Add("IsReciprocal", typeof(bool));
            }

            protected override Type GetRowType()
            {
                return typeof(CatalogRelationship);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new CatalogRelationship(builder);
            }
        }

        public class CatalogRelationship : DataRow
        {
            internal CatalogRelationship(DataRowBuilder builder) : base(builder)
            {
            }

            public string RelationshipName
            {
                get { return (string)this["RelationshipName"]; }
            }

            public string RelationshipDescription
            {
                get { return this.IsRelationshipDescriptionNull() ? null : (string)this["RelationshipDescription"]; }
            }

            public string TargetCatalogName
            {
                get { return (string)this["TargetCatalog"]; }
            }

            public string TargetCategoryName
            {
                get { return (string)this["CategoryName"]; }
            }

            public string TargetProductId
            {
                get { return (string)this["ProductId"]; }
            }

            public string DisplayName
            {
                get { return (string)this["DisplayName"]; }
            }

            public Guid ExternalId
            {
                get { return (Guid)this["ExternalId"]; }
            }

            public int Rank
            {
                get { return (int)this["Rank"]; }
                set { this["Rank"] = value; }
            }

            public bool IsReciprocal
            {
                get { return (bool)this["IsReciprocal"]; }
            }

            public bool IsRelationshipDescriptionNull()
            {
                return this.IsNull("RelationshipDescription");
            }
        }
    }
}
