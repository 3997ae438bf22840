// Stand-in for the catalog-server connector's catalog side: the repository over the catalog server stand-in, the
// catalog utilities, the catalog field validator, the relationship field, deleting items as catalog items, and the
// full-text index command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommerceServer.Core.Catalog;
using Sitecore.Collections;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Data.Validators;
using Sitecore.Shell.Framework.Commands;

namespace Sitecore.Commerce.Connect.CommerceServer.Catalog
{
    public interface ICatalogRepository
    {
        ProductCatalog GetCatalog(string catalogName);

        Category GetCategory(string catalogName, string categoryName, string language, bool ignoreCache);

        Product GetProduct(string catalogName, string productId, string language, bool ignoreCache);

        Product GetProductReadOnly(string catalogName, string productId, string language, bool ignoreCache);

        ProductCatalog GetCatalogReadOnly(string catalogName);

        IDList GetCategoryChildIDs(string catalogName, string categoryName, bool ignoreCache);

        IEnumerable<string> GetPropertiesThatCanBeProductId();

        IEnumerable<string> GetPropertiesThatCanBeVariantId();

        void RefreshSiteCache();

        void AddCategoryAssociation(string catalogName, string catalogEntryName, CatalogClassTypes catalogClassType, string categoryName, Guid externalId);

        void DeleteCategoryAssociation(string catalogName, string catalogEntryName, CatalogClassTypes catalogClassType, string categoryName);

        bool CreateCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, string relationshipDescription, Guid relationshipId, int? rank = null, string language = null);

        bool CreateCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, string relationshipDescription, Guid relationshipId, int? rank, string reciprocalDescription, int? reciprocalRank, Guid? reciprocalId, out string reciprocalExternalId, string language = null);

        bool DeleteCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, bool deleteReciprocal);
    }

    /// <summary>
    /// The repository over the catalog server stand-in. Languages may be given as cultures ("en-US") or host
    /// language names; none means the context language. The store keeps no caches, so the cache flags change nothing.
    /// </summary>
    public class CatalogRepository : ICatalogRepository
    {
        public ProductCatalog GetCatalog(string catalogName)
        {
            return CatalogStore.GetCatalog(catalogName, Context.Language);
        }

        public Category GetCategory(string catalogName, string categoryName, string language, bool ignoreCache)
        {
            var item = CatalogStore.FindEntry(catalogName, categoryName, true, CatalogStore.LanguageOf(language));
            return item == null ? null : new StaticCategory(item);
        }

        public Product GetProduct(string catalogName, string productId, string language, bool ignoreCache)
        {
            var item = CatalogStore.FindEntry(catalogName, productId, false, CatalogStore.LanguageOf(language));
            return item == null ? null : CatalogRepositoryEntities.Product(item);
        }

        /// <summary>
        /// The product, for reading; the catalog server refuses a product (or catalog) it does not hold.
        /// </summary>
        public Product GetProductReadOnly(string catalogName, string productId, string language, bool ignoreCache)
        {
            return this.GetProduct(catalogName, productId, language, ignoreCache) ?? throw new CatalogException("The product " + productId + " is not in the catalog " + catalogName + ".");
        }

        public ProductCatalog GetCatalogReadOnly(string catalogName)
        {
            return this.GetCatalog(catalogName) ?? throw new CatalogException("The catalog " + catalogName + " does not exist.");
        }

        /// <summary>
        /// The ids of the categories and products directly in the category.
        /// </summary>
        public IDList GetCategoryChildIDs(string catalogName, string categoryName, bool ignoreCache)
        {
            var ids = new IDList();
            var category = CatalogStore.FindEntry(catalogName, categoryName, true, Context.Language);
            if (category != null)
                CatalogStore.Children(category, true).Concat(CatalogStore.Children(category, false)).ToList().ForEach(c => ids.Add(c.ID));
            return ids;
        }

        /// <summary>
        /// Shared single-line text fields of the product definitions (the templates derived from the product
        /// template), which can identify a product.
        /// </summary>
        public IEnumerable<string> GetPropertiesThatCanBeProductId()
        {
            return IdProperties(CommerceConstants.KnownTemplateIds.CommerceProductTemplate);
        }

        public IEnumerable<string> GetPropertiesThatCanBeVariantId()
        {
            return IdProperties(CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate);
        }

        /// <summary>
        /// Site caches hold nothing here: every read goes to the store.
        /// </summary>
        public void RefreshSiteCache()
        {
        }

        /// <summary>
        /// Puts a root entry under the category, or lists the category among the entry's further parents.
        /// </summary>
        public void AddCategoryAssociation(string catalogName, string catalogEntryName, CatalogClassTypes catalogClassType, string categoryName, Guid externalId)
        {
            var entry = Entry(catalogName, catalogEntryName, catalogClassType);
            var category = Entry(catalogName, categoryName, CatalogClassTypes.CategoryClass);
            var parents = CatalogStore.ParentCategories(entry);
            if (parents.Any(p => p.ID == category.ID))
                return;
            if (parents.Count == 0)
            {
                entry.MoveTo(category);
                return;
            }

            entry.Editing.BeginEdit();
            entry["ParentCategories"] = string.Join("|", CatalogStore.Ids(entry["ParentCategories"]).Concat(new[] { category.ID }));
            entry.Editing.EndEdit();
        }

        /// <summary>
        /// Takes the entry out of the category; an entry that sat under it moves under its next parent, or under the
        /// catalog when it has none left.
        /// </summary>
        public void DeleteCategoryAssociation(string catalogName, string catalogEntryName, CatalogClassTypes catalogClassType, string categoryName)
        {
            var entry = Entry(catalogName, catalogEntryName, catalogClassType);
            var category = Entry(catalogName, categoryName, CatalogClassTypes.CategoryClass);
            var further = CatalogStore.Ids(entry["ParentCategories"]).ToList();
            if (entry.Parent.ID == category.ID)
            {
                var next = further.Select(i => entry.Database.GetItem(i)).FirstOrDefault(i => i != null);
                entry.MoveTo(next ?? CatalogStore.GetCatalogItem(catalogName, entry.Language));
                further.Remove(next?.ID);
            }
            else if (!further.Remove(category.ID))
            {
                throw new CatalogRemoveException(catalogEntryName + " is not in the category " + categoryName + ".");
            }

            entry.Editing.BeginEdit();
            entry["ParentCategories"] = string.Join("|", further);
            entry.Editing.EndEdit();
        }

        public bool CreateCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, string relationshipDescription, Guid relationshipId, int? rank = null, string language = null)
        {
            var source = Entry(sourceCatalogName, sourceItemName, sourceClassType);
            var target = Entry(targetCatalogName, targetItemName, targetClassType);
            AddRelationship(source, new StoredRelationship { Id = relationshipId, To = target.ID.Guid, Name = relationshipName, Description = relationshipDescription, Rank = rank ?? 0 });
            return true;
        }

        /// <summary>
        /// A two-way relationship: kept on both items, the target's end with the reciprocal description and rank.
        /// </summary>
        public bool CreateCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, string relationshipDescription, Guid relationshipId, int? rank, string reciprocalDescription, int? reciprocalRank, Guid? reciprocalId, out string reciprocalExternalId, string language = null)
        {
            var source = Entry(sourceCatalogName, sourceItemName, sourceClassType);
            var target = Entry(targetCatalogName, targetItemName, targetClassType);
            var reciprocal = reciprocalId ?? Guid.NewGuid();
            AddRelationship(source, new StoredRelationship { Id = relationshipId, To = target.ID.Guid, Name = relationshipName, Description = relationshipDescription, Rank = rank ?? 0, Reciprocal = true });
            AddRelationship(target, new StoredRelationship { Id = reciprocal, To = source.ID.Guid, Name = relationshipName, Description = reciprocalDescription, Rank = reciprocalRank ?? 0, Reciprocal = true });
            reciprocalExternalId = reciprocal.ToString();
            return true;
        }

        /// <summary>
        /// Removes the named relationship from the source to the target, and the target's end of a two-way one when
        /// asked; a relationship that is not there cannot be removed.
        /// </summary>
        public bool DeleteCatalogRelationship(string sourceCatalogName, string targetCatalogName, string sourceItemName, string targetItemName, CatalogClassTypes sourceClassType, CatalogClassTypes targetClassType, string relationshipName, bool deleteReciprocal)
        {
            var source = Entry(sourceCatalogName, sourceItemName, sourceClassType);
            var target = Entry(targetCatalogName, targetItemName, targetClassType);
            if (!RemoveRelationship(source, target, relationshipName))
                throw new CatalogRemoveException("The relationship " + relationshipName + " from " + sourceItemName + " to " + targetItemName + " does not exist.");
            if (deleteReciprocal)
                RemoveRelationship(target, source, relationshipName);
            return true;
        }

        private static Item Entry(string catalogName, string name, CatalogClassTypes classType)
        {
            var entry = CatalogStore.FindEntry(catalogName, name, classType == CatalogClassTypes.CategoryClass, Context.Language);
            if (entry == null)
                throw new CatalogException("The catalog " + catalogName + " has no " + (classType == CatalogClassTypes.CategoryClass ? "category " : "product ") + name + ".");
            return entry;
        }

        private static void AddRelationship(Item item, StoredRelationship relationship)
        {
            var stored = StoredRelationship.Read(item["RelationshipList"]);
            stored.Add(relationship);
            item.Editing.BeginEdit();
            item["RelationshipList"] = StoredRelationship.Write(stored);
            item.Editing.EndEdit();
        }

        private static bool RemoveRelationship(Item item, Item target, string relationshipName)
        {
            var stored = StoredRelationship.Read(item["RelationshipList"]);
            var removed = stored.RemoveAll(r => r.To == target.ID.Guid && r.Name == relationshipName) > 0;
            item.Editing.BeginEdit();
            item["RelationshipList"] = StoredRelationship.Write(stored);
            item.Editing.EndEdit();
            return removed;
        }

        private static IEnumerable<string> IdProperties(ID baseTemplate)
        {
            var database = CatalogStore.Database;
            var templates = database.GetItem("/sitecore/templates").Axes.GetDescendants().Where(t => t.ID != baseTemplate && database.InheritsFrom(t.ID, baseTemplate));
            return templates.SelectMany(t => ((TemplateItem)t).Fields).Where(f => f.IsShared && f.Type == "Single-Line Text" && !f.Name.StartsWith("__", StringComparison.Ordinal))
                .Select(f => f.Name).Distinct().OrderBy(n => n).ToList();
        }
    }

    public static class CatalogUtility
    {
        public static bool IsItemDerivedFromCommerceTemplate(this Item item, ID commerceTemplateId)
        {
            return item.Database.InheritsFrom(item.TemplateID, commerceTemplateId);
        }

        public static bool IsTemplateDerivedFromCommerceTemplate(this ID templateId, string databaseName, ID commerceTemplateId)
        {
            return Database.GetDatabase(databaseName).InheritsFrom(templateId, commerceTemplateId);
        }

        /// <summary>
        /// The catalog of that name, or null.
        /// </summary>
        public static ProductCatalog GetCatalogInformation(string catalogName)
        {
            return CatalogStore.GetCatalog(catalogName, Context.Language);
        }

        /// <summary>
        /// Item ids are the entities' external ids here, so there is nothing to remember.
        /// </summary>
        public static void AddToExternalIdCache(Guid externalId, bool isRelationship)
        {
        }

        /// <summary>
        /// The store keeps no catalog caches.
        /// </summary>
        public static void RefreshCatalogCache(ID itemId, string catalogName)
        {
        }
    }

    /// <summary>
    /// Checks a catalog property against its definition: required (field IsRequired of the definition, "1"), and
    /// the rule's parameters MaxLength, MinValue and MaxValue; number types ("Integer", "Number", "Commerce Decimal
    /// Control") must hold numbers.
    /// </summary>
    public class CatalogFieldValidator : BaseValidator
    {
        public virtual ValidatorResult ValidateItem(Item item)
        {
            var definition = item.Database.GetItem(this.FieldID, item.Language);
            var name = string.IsNullOrEmpty(definition["Title"]) ? definition.Name : definition["Title"];
            var value = item[definition.Name];
            decimal number;
            var isNumber = decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
            if (string.IsNullOrWhiteSpace(value))
                return definition[CommerceConstants.KnownItemIds.IsRequiredField] == "1" ? this.Fail(name + " is a required field.") : ValidatorResult.Valid;
            if (this.Parameters["MaxLength"] != null && value.Length > int.Parse(this.Parameters["MaxLength"], CultureInfo.InvariantCulture))
                return this.Fail(name + " must be " + this.Parameters["MaxLength"] + " characters or fewer.");
            if (new[] { "Integer", "Number", "Commerce Decimal Control" }.Contains(definition["Type"], StringComparer.OrdinalIgnoreCase) && !isNumber)
                return this.Fail(name + " must be a number.");
            if (this.Parameters["MinValue"] != null && (!isNumber || number < decimal.Parse(this.Parameters["MinValue"], CultureInfo.InvariantCulture)))
                return this.Fail(name + " must be at least " + this.Parameters["MinValue"] + ".");
            if (this.Parameters["MaxValue"] != null && (!isNumber || number > decimal.Parse(this.Parameters["MaxValue"], CultureInfo.InvariantCulture)))
                return this.Fail(name + " must be at most " + this.Parameters["MaxValue"] + ".");
            return ValidatorResult.Valid;
        }

        private ValidatorResult Fail(string message)
        {
            this.Text = message;
            return ValidatorResult.Error;
        }
    }

    /// <summary>
    /// The full-text index rebuild of a catalog: the content search reads the items at each query, so there is no
    /// index to build; the command checks that it was given catalogs.
    /// </summary>
    public class RebuildFullTextIndexCommand : Command
    {
        public override void Execute(CommandContext context)
        {
            foreach (var item in context.Items)
            {
                if (!item.IsItemDerivedFromCommerceTemplate(CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate) && !item.IsItemDerivedFromCommerceTemplate(CommerceConstants.KnownTemplateIds.CommerceVirtualCatalogTemplate))
                    throw new CatalogException(item.Name + " is not a catalog.");
                CommerceLog.Current.Info("Full-text index of catalog " + item.Name + " is current.", this);
            }
        }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Catalog.Fields
{
    /// <summary>
    /// The relationships an item keeps in its relationship list field.
    /// </summary>
    public class RelationshipField
    {
        private readonly Field field;

        public RelationshipField(Field field)
        {
            this.field = field;
        }

        public List<RelationshipInfo> GetRelationships()
        {
            return StoredRelationship.Read(this.field.Value).Select(r => new RelationshipInfo(this.field, r.Id)).ToList();
        }

        public static explicit operator RelationshipField(Field field)
        {
            return field == null ? null : new RelationshipField(field);
        }
    }

    /// <summary>
    /// One relationship of the field; setting its description writes the field.
    /// </summary>
    public class RelationshipInfo
    {
        private readonly Field field;

        private readonly Guid id;

        internal RelationshipInfo(Field field, Guid id)
        {
            this.field = field;
            this.id = id;
        }

        public Guid ToItemExternalId
        {
            get { return this.Stored.To; }
        }

        public string RelationshipName
        {
            get { return this.Stored.Name; }
        }

        public string RelationshipDescription
        {
            get
            {
                return this.Stored.Description;
            }

            set
            {
                var all = StoredRelationship.Read(this.field.Value);
                all.First(r => r.Id == this.id).Description = value;
                this.field.Value = StoredRelationship.Write(all);
            }
        }

        private StoredRelationship Stored
        {
            get { return StoredRelationship.Read(this.field.Value).First(r => r.Id == this.id); }
        }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Extensions
{
    public static class CatalogExtensions
    {
        /// <summary>
        /// Deletes a catalog or catalog group, or deletes a category, product or variant from its catalog (kept among
        /// the catalog's deleted items until they are purged). Other items are no catalog items and cannot be deleted so.
        /// </summary>
        public static void DeleteAsCatalogItem(this Item item)
        {
            if (CatalogStore.IsCatalog(item))
            {
                lock (CatalogStore.Deleted)
                    CatalogStore.Deleted.Remove(item.Name);
            }
            else if (CatalogStore.IsCategory(item) || CatalogStore.IsProduct(item) || CatalogStore.Is(item, CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate))
            {
                lock (CatalogStore.Deleted)
                {
                    List<ItemData> deleted;
                    if (!CatalogStore.Deleted.TryGetValue(item["CatalogName"], out deleted))
                        CatalogStore.Deleted[item["CatalogName"]] = deleted = new List<ItemData>();
                    deleted.Add(item.Data);
                }
            }
            else if (!CatalogStore.Is(item, CommerceConstants.KnownTemplateIds.CommerceStaticCatalogSetTemplate) && !CatalogStore.Is(item, CommerceConstants.KnownTemplateIds.CommerceDynamicCatalogSetTemplate))
            {
                throw new CatalogRemoveException(item.Name + " is not a catalog item.");
            }

            item.Delete();
        }
    }
}
