// Stand-in for the catalog server's side of item changes and custom catalog builds: a new catalog item becomes an
// entity of its catalog (field CatalogName), a saved dynamic catalog group evaluates its expression over the catalogs,
// and a custom catalog is built from its rules into copies of its source catalogs' entries under its item (field
// BaseCatalogName, prices after the price rules), whose overridden properties can be reverted to their source's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Data.Validators;
using Sitecore.Events;

namespace CommerceServer.Core.Catalog
{
    /// <summary>
    /// Handlers of the host's item:added and item:saving events (configured with the connector).
    /// </summary>
    public class CatalogItemEvents
    {
        /// <summary>
        /// A catalog is named by its item; a category, product or variant belongs to the catalog of its parent.
        /// </summary>
        public void OnItemAdded(object sender, EventArgs args)
        {
            var item = (Item)Event.ExtractParameter(args, 0);
            if (CatalogStore.IsCatalog(item))
                item["CatalogName"] = item.Name;
            else if (item.Parent != null && !string.IsNullOrEmpty(item.Parent["CatalogName"]))
                item["CatalogName"] = item.Parent["CatalogName"];
        }

        /// <summary>
        /// A dynamic catalog group holds the catalogs its expression selects (a filter over the catalogs' properties,
        /// such as "Currency = 'USD' AND CatalogName LIKE 'Out%'"); an expression that cannot be evaluated is refused.
        /// </summary>
        public void OnItemSaving(object sender, EventArgs args)
        {
            var item = (Item)Event.ExtractParameter(args, 0);
            if (CatalogStore.Is(item, CommerceConstants.KnownTemplateIds.CommerceDynamicCatalogSetTemplate) && !string.IsNullOrWhiteSpace(item["Expression"]))
                item["IncludedCatalogs"] = SelectCatalogs(item);
        }

        /// <summary>
        /// The names of the catalogs the group's expression selects, '|'; a ValidationException when the expression
        /// cannot be evaluated.
        /// </summary>
        internal static string SelectCatalogs(Item item)
        {
            var catalogs = item.Database.GetItem(CommerceConstants.KnownItemIds.CatalogsItem, item.Language).Children.Where(CatalogStore.IsCatalog).ToList();
            var table = new DataTable();
            foreach (var name in catalogs.SelectMany(c => c.FieldNames).Distinct(StringComparer.OrdinalIgnoreCase))
                table.Columns.Add(name, typeof(string));
            foreach (var catalog in catalogs)
                table.Rows.Add(table.Columns.Cast<DataColumn>().Select(c => (object)catalog[c.ColumnName]).ToArray());
            try
            {
                return string.Join("|", table.Select(item["Expression"]).Select(r => r["CatalogName"]));
            }
            catch (Exception exception) when (exception is InvalidExpressionException || exception is ArgumentException)
            {
                throw new ValidationException("The expression " + item["Expression"] + " is invalid: " + exception.Message);
            }
        }
    }

    /// <summary>
    /// The rule of a dynamic catalog group's Expression field: the catalog property checks, then the expression must
    /// be one the catalog server can evaluate, so a group is refused before it is saved.
    /// </summary>
    public class CatalogSetExpressionValidator : CatalogFieldValidator
    {
        public override ValidatorResult ValidateItem(Item item)
        {
            var result = base.ValidateItem(item);
            if (result != ValidatorResult.Valid || string.IsNullOrWhiteSpace(item["Expression"]))
                return result;
            try
            {
                CatalogItemEvents.SelectCatalogs(item);
                return ValidatorResult.Valid;
            }
            catch (ValidationException exception)
            {
                this.Text = exception.Message;
                return ValidatorResult.Error;
            }
        }
    }

    public partial class VirtualCatalog
    {
        internal const string NeedsRebuild = "NeedsRebuild";

        internal const string Ready = "Ready";

        private static readonly string[] StructuralFields = { "CatalogName", "BaseCatalogName", "ParentCategories", "PrimaryParentCategory", "ChildRanks", "RelationshipList", "__Updated" };

        /// <summary>
        /// Ready once built from the current rules; NeedsRebuild when never built or when the rules changed since.
        /// </summary>
        internal string RebuildStatus
        {
            get { return this.Item["RebuildStatus"] == Ready ? Ready : NeedsRebuild; }
        }

        /// <summary>
        /// Replaces the catalog's entries with copies of what the inclusion rules take from the source catalogs (a
        /// variant brings its product), less what the exclusion rules leave out, each under the copy of its nearest
        /// copied ancestor; ids stay the same from one build to the next.
        /// </summary>
        internal void Rebuild()
        {
            var database = this.Item.Database;
            foreach (var child in this.Item.Data.Children.ToList())
                database.RemoveItem(child);
            var sources = this.VirtualCatalogRules.Select(r => r.CatalogName).Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(n => CatalogStore.GetCatalogItem(n, this.Item.Language)).Where(c => c != null).SelectMany(c => c.Axes.GetDescendants()).ToList();
            var included = new HashSet<ID>(sources.Where(s => this.VirtualCatalogRules.Any(r => !r.IsExclusionRule && InScope(r, s))).Select(s => s.ID));
            foreach (var variant in sources.Where(s => included.Contains(s.ID) && CatalogStore.IsProduct(s.Parent)).ToList())
                included.Add(variant.Parent.ID);
            included.RemoveWhere(id => this.VirtualCatalogRules.Any(r => r.IsExclusionRule && InScope(r, sources.First(s => s.ID == id))));

            var copies = new Dictionary<ID, ItemData>();
            foreach (var source in sources.Where(s => included.Contains(s.ID)))
            {
                var parent = source.Parent;
                while (parent != null && !copies.ContainsKey(parent.ID))
                    parent = parent.Parent;
                var copy = database.AddItem(parent == null ? this.Item.Data : copies[parent.ID], source.Name, source.TemplateID, CopyId(source.ID));
                foreach (var field in source.Data.SharedFields)
                    copy.SharedFields[field.Key] = field.Value;
                foreach (var version in source.Data.Versions)
                    copy.Versions[version.Key] = new Dictionary<string, string>(version.Value, StringComparer.OrdinalIgnoreCase);
                copy.SharedFields["CatalogName"] = this.Name;
                copy.SharedFields["BaseCatalogName"] = source["CatalogName"];
                this.ApplyPriceRules(source, copy);
                copies[source.ID] = copy;
            }

            foreach (var copy in copies.Values)
            {
                foreach (var field in new[] { "ParentCategories", "PrimaryParentCategory", "ChildRanks", "RelationshipList" }.Where(copy.SharedFields.ContainsKey))
                {
                    var value = copies.Aggregate(copy.SharedFields[field], (v, c) => v.Replace(c.Key.ToString(), c.Value.ID.ToString()).Replace(c.Key.Guid.ToString(), c.Value.ID.Guid.ToString()));
                    copy.SharedFields[field] = field == "ParentCategories" || field == "PrimaryParentCategory" ? string.Join("|", CatalogStore.Ids(value).Where(i => copies.Values.Any(c => c.ID == i))) : value;
                }
            }

            this.Item.Editing.BeginEdit();
            this.Item["RebuildStatus"] = Ready;
            this.Item.Editing.EndEdit();
        }

        /// <summary>
        /// Gives an entry of this catalog back its source's values of the properties (every property when none are
        /// named; the list price is "cy_list_price"), prices after the price rules, its variants too when asked.
        /// False when the item is no copy of a source entry that still exists.
        /// </summary>
        internal bool RevertOverride(Item entry, string[] properties, bool withVariants)
        {
            var source = Source(entry);
            if (source == null)
                return false;
            var names = properties?.Select(p => p == "cy_list_price" ? "ListPrice" : p).ToList()
                ?? source.Data.SharedFields.Keys.Concat(source.Data.Versions.Values.SelectMany(v => v.Keys)).Distinct(StringComparer.OrdinalIgnoreCase).Except(StructuralFields, StringComparer.OrdinalIgnoreCase).ToList();
            foreach (var name in names)
            {
                if (source.Data.SharedFields.ContainsKey(name))
                    entry.Data.SharedFields[name] = source.Data.SharedFields[name];
                foreach (var version in source.Data.Versions.Where(v => v.Value.ContainsKey(name)))
                {
                    if (!entry.Data.Versions.ContainsKey(version.Key))
                        entry.Data.Versions[version.Key] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    entry.Data.Versions[version.Key][name] = version.Value[name];
                }
            }

            if (names.Contains("ListPrice", StringComparer.OrdinalIgnoreCase))
                this.ApplyPriceRules(source, entry.Data);
            return !withVariants || entry.Children.All(v => this.RevertOverride(v, properties, false));
        }

        /// <summary>
        /// Whether the rule reaches the source item: same catalog, and within the rule's category, product and
        /// variant when it names them.
        /// </summary>
        private static bool InScope(CatalogRule rule, Item item)
        {
            var chain = new List<Item>();
            for (var current = item; current != null && !CatalogStore.IsCatalog(current); current = current.Parent)
                chain.Add(current);
            var categories = chain.Where(CatalogStore.IsCategory).Concat(chain.SelectMany(CatalogStore.ParentCategories)).Select(c => c.Name);
            return string.Equals(rule.CatalogName, item["CatalogName"], StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(rule.CategoryName) || categories.Contains(rule.CategoryName, StringComparer.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(rule.ProductId) || chain.Any(c => CatalogStore.IsProduct(c) && string.Equals(c.Name, rule.ProductId, StringComparison.OrdinalIgnoreCase)))
                && (string.IsNullOrEmpty(rule.VariantId) || (CatalogStore.Is(item, CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate) && string.Equals(item.Name, rule.VariantId, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The source entry a copy was made from.
        /// </summary>
        private static Item Source(Item copy)
        {
            if (copy == null || string.IsNullOrEmpty(copy["BaseCatalogName"]))
                return null;
            if (CatalogStore.IsCategory(copy) || CatalogStore.IsProduct(copy))
                return CatalogStore.FindEntry(copy["BaseCatalogName"], copy.Name, CatalogStore.IsCategory(copy), copy.Language);
            return Source(copy.Parent)?.Children[copy.Name];
        }

        /// <summary>
        /// The copy's list price: the source's, changed by each price rule that reaches the source, in order.
        /// </summary>
        private void ApplyPriceRules(Item source, ItemData copy)
        {
            decimal price;
            if (!decimal.TryParse(source["ListPrice"], NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                return;
            foreach (var rule in this.PriceRules.Where(r => InScope(r, source)))
            {
                switch (rule.CatalogPricingRuleType)
                {
                    case CatalogPricingRuleType.ForceAmount:
                        price = rule.PriceChange;
                        break;
                    case CatalogPricingRuleType.AddFixedAmount:
                        price += rule.PriceChange;
                        break;
                    case CatalogPricingRuleType.PercentageMultiplier:
                        price += price * rule.PriceChange / 100;
                        break;
                }
            }

            copy.SharedFields["ListPrice"] = Math.Round(price, 2).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private ID CopyId(ID sourceId)
        {
            using (var md5 = MD5.Create())
                return new ID(new Guid(md5.ComputeHash(this.ExternalId.ToByteArray().Concat(sourceId.Guid.ToByteArray()).ToArray())));
        }
    }
}
