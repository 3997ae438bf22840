// Stand-in for the host platform's item model beyond plain fields: templates (sections, field definitions, base
// templates), editing with a save stamp, language versions, axes and paths, typed fields, standard field ids, item
// queries by path, and access rights (none are denied here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Sitecore.Collections;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Security.Accounts;

namespace Sitecore
{
    /// <summary>
    /// Ids of standard fields; an item whose template defines them under another id still finds them by name.
    /// </summary>
    public static class FieldIDs
    {
        public static readonly ID DisplayName = new ID("{B5E02AD9-D56F-4C41-A065-A133DB87BDEB}");

        public static readonly ID LayoutField = new ID("{4E0A6B2F-8D64-4C56-9F1E-3C51E7A2B690}");

        internal static string NameOf(ID id)
        {
            return id == DisplayName ? "__Display name" : id == LayoutField ? "__Renderings" : null;
        }
    }
}

namespace Sitecore.Data
{
    public partial class ID
    {
        public Guid Guid
        {
            get { return this.guid; }
        }
    }

    public partial class Database
    {
        private readonly Dictionary<ID, List<ItemData>> templateFields = new Dictionary<ID, List<ItemData>>();

        /// <summary>
        /// The template with that id, or null.
        /// </summary>
        public TemplateItem GetTemplate(ID templateId)
        {
            return this.GetItem(templateId);
        }

        /// <summary>
        /// The template by id, by full name under /sitecore/templates (e.g. "Commerce/Catalog Generated/Shoe") or by
        /// path; null when there is none.
        /// </summary>
        public TemplateItem GetTemplate(string templateIdOrName)
        {
            if (ID.IsID(templateIdOrName))
                return this.GetItem(new ID(templateIdOrName));
            return this.GetItem(templateIdOrName.StartsWith("/sitecore/", StringComparison.OrdinalIgnoreCase) ? templateIdOrName : "/sitecore/templates/" + templateIdOrName);
        }

        /// <summary>
        /// The children of a path, "&lt;path&gt;/*", optionally only those of one template:
        /// "&lt;path&gt;/*[@@templatename='Name']".
        /// </summary>
        public Item[] SelectItems(string query)
        {
            var match = Regex.Match(query, @"^(?<path>.*)/\*(\[@@templatename=[""'](?<template>[^""']*)[""']\])?$");
            if (!match.Success)
                throw new NotSupportedException("Query not supported by this host: " + query);
            var parent = this.GetItem(match.Groups["path"].Value);
            var template = match.Groups["template"].Success ? match.Groups["template"].Value : null;
            return parent == null ? new Item[0] : parent.Children.Where(c => template == null || string.Equals(c.TemplateName, template, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        /// <summary>
        /// The field definition items of a template: its sections' fields in order, then those of its base templates
        /// (field "__Base template", ids separated by '|'), each once. Kept until an item is added or removed.
        /// </summary>
        internal List<ItemData> GetTemplateFieldDefinitions(ID templateId)
        {
            lock (this.templateFields)
            {
                List<ItemData> fields;
                if (!this.templateFields.TryGetValue(templateId, out fields))
                {
                    fields = new List<ItemData>();
                    this.CollectTemplateFields(templateId, fields, new HashSet<ID>());
                    this.templateFields[templateId] = fields;
                }

                return fields;
            }
        }

        private void CollectTemplateFields(ID templateId, List<ItemData> fields, HashSet<ID> visited)
        {
            ItemData template;
            if (!visited.Add(templateId) || !this.items.TryGetValue(templateId, out template))
                return;
            foreach (var field in template.Children.Where(s => s.Name != "__Standard Values").SelectMany(s => s.Children))
            {
                if (!fields.Any(f => f.ID == field.ID))
                    fields.Add(field);
            }

            string baseTemplates;
            if (template.SharedFields.TryGetValue("__Base template", out baseTemplates))
            {
                foreach (var id in baseTemplates.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID))
                    this.CollectTemplateFields(new ID(id), fields, visited);
            }
        }

        /// <summary>
        /// Whether the template is the base template or inherits from it, through "__Base template".
        /// </summary>
        internal bool InheritsFrom(ID templateId, ID baseTemplateId)
        {
            return this.InheritsFrom(templateId, baseTemplateId, new HashSet<ID>());
        }

        private bool InheritsFrom(ID templateId, ID baseTemplateId, HashSet<ID> visited)
        {
            ItemData template;
            string baseTemplates;
            if (templateId == baseTemplateId)
                return true;
            if (!visited.Add(templateId) || !this.items.TryGetValue(templateId, out template) || !template.SharedFields.TryGetValue("__Base template", out baseTemplates))
                return false;
            return baseTemplates.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID).Any(id => this.InheritsFrom(new ID(id), baseTemplateId, visited));
        }

        private void ForgetTemplates()
        {
            lock (this.templateFields)
                this.templateFields.Clear();
        }
    }
}

namespace Sitecore.Data.Items
{
    public partial class Item
    {
        private Dictionary<string, string> edits;

        private string editedName;

        public string this[ID fieldId]
        {
            get { return this[this.GetFieldName(fieldId)]; }
            set { this[this.GetFieldName(fieldId)] = value; }
        }

        /// <summary>
        /// The item's template, or null when the database has no such item.
        /// </summary>
        public TemplateItem Template
        {
            get { return this.Database.GetTemplate(this.TemplateID); }
        }

        public ItemEditing Editing
        {
            get { return new ItemEditing(this); }
        }

        public ItemVersions Versions
        {
            get { return new ItemVersions(this); }
        }

        public ItemAxes Axes
        {
            get { return new ItemAxes(this); }
        }

        public ItemPaths Paths
        {
            get { return new ItemPaths(this); }
        }

        public ItemSecurity Security
        {
            get { return new ItemSecurity(); }
        }

        public ItemAccess Access
        {
            get { return new ItemAccess(); }
        }

        internal bool IsEditing
        {
            get { return this.edits != null; }
        }

        /// <summary>
        /// Field definition items of the item's template; empty for items without a template in the database.
        /// </summary>
        internal IEnumerable<ItemData> FieldDefinitions
        {
            get { return this.TemplateID.IsNull ? Enumerable.Empty<ItemData>() : this.Database.GetTemplateFieldDefinitions(this.TemplateID); }
        }

        private IEnumerable<string> TemplateFieldNames
        {
            get { return this.FieldDefinitions.Select(f => f.Name); }
        }

        /// <summary>
        /// Adds a child of that template, with a version in this item's language and its creation stamp.
        /// </summary>
        public Item Add(string name, TemplateItem template)
        {
            var data = this.Database.AddItem(this.Data, name, template.ID, null);
            var item = new Item(data, this.Language, this.Database);
            item.Versions.AddVersion();
            item["__Updated"] = DateUtil.ToIsoDate(DateTime.UtcNow) + "Z";
            Events.Event.RaiseEvent("item:added", item);
            return item;
        }

        /// <summary>
        /// Makes the item a child of the destination, descendants and all.
        /// </summary>
        public void MoveTo(Item destination)
        {
            this.Data.Parent.Children.Remove(this.Data);
            this.Data.Parent = destination.Data;
            destination.Data.Children.Add(this.Data);
        }

        /// <summary>
        /// Removes the item and its descendants from the database.
        /// </summary>
        public void Delete()
        {
            this.Database.RemoveItem(this.Data);
        }

        internal ItemData GetFieldDefinition(string fieldName)
        {
            return this.FieldDefinitions.FirstOrDefault(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The name of the field with that id: the template's field, a standard field, or the item of that id.
        /// </summary>
        internal string GetFieldName(ID fieldId)
        {
            var definition = this.FieldDefinitions.FirstOrDefault(f => f.ID == fieldId);
            return definition?.Name ?? FieldIDs.NameOf(fieldId) ?? this.Database.GetItem(fieldId)?.Name ?? fieldId.ToString();
        }

        /// <summary>
        /// A field the template marks shared ("Shared" = 1) is stored once for all languages.
        /// </summary>
        private bool IsSharedField(string fieldName)
        {
            string shared;
            var definition = this.GetFieldDefinition(fieldName);
            return definition != null && definition.SharedFields.TryGetValue("Shared", out shared) && shared == "1";
        }

        /// <summary>
        /// Items of a template in the database hold only that template's fields; others hold any.
        /// </summary>
        private bool AcceptsField(string fieldName)
        {
            var definitions = this.FieldDefinitions.ToList();
            return definitions.Count == 0 || definitions.Any(f => string.Equals(f.Name, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        internal void BeginEdit()
        {
            this.edits = this.edits ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stores the values written since BeginEdit and gives "__Updated" a new, later value; item:saving handlers
        /// see the new values first, may add to them, and keep them from being stored by throwing.
        /// </summary>
        internal void EndEdit()
        {
            if (this.edits != null)
                Events.Event.RaiseEvent("item:saving", this);
            var values = this.edits;
            var name = this.editedName;
            this.CancelEdit();
            if (values == null)
                return;
            if (name != null)
                this.Data.Name = name;
            foreach (var value in values)
                this[value.Key] = value.Value;
            var previous = DateUtil.ParseDateTime(this["__Updated"], DateTime.MinValue, CultureInfo.InvariantCulture);
            var now = DateTime.UtcNow;
            this["__Updated"] = DateUtil.ToIsoDate(now > previous.AddSeconds(1) ? now : previous.AddSeconds(1)) + "Z";
        }

        internal void CancelEdit()
        {
            this.edits = null;
            this.editedName = null;
        }
    }

    public class ItemEditing
    {
        private readonly Item item;

        public ItemEditing(Item item)
        {
            this.item = item;
        }

        public bool IsEditing
        {
            get { return this.item.IsEditing; }
        }

        /// <summary>
        /// From here on, writes to this item object are kept apart until EndEdit stores them.
        /// </summary>
        public void BeginEdit()
        {
            this.item.BeginEdit();
        }

        public bool EndEdit()
        {
            this.item.EndEdit();
            return true;
        }

        public void CancelEdit()
        {
            this.item.CancelEdit();
        }
    }

    /// <summary>
    /// One version per language: an item has a version in a language when it holds fields of that language.
    /// </summary>
    public class ItemVersions
    {
        private readonly Item item;

        public ItemVersions(Item item)
        {
            this.item = item;
        }

        public int Count
        {
            get { return this.item.Language != null && this.item.Data.Versions.ContainsKey(this.item.Language.Name) ? 1 : 0; }
        }

        /// <summary>
        /// The versions in the item's language.
        /// </summary>
        public Item[] GetVersions()
        {
            return this.Count > 0 ? new[] { this.item } : new Item[0];
        }

        /// <summary>
        /// The item in every language it has a version in; a language without one is never listed.
        /// </summary>
        public Item[] GetVersions(bool addCurrentLanguage)
        {
            return this.item.Data.Versions.Keys.Select(l => new Item(this.item.Data, Globalization.Language.Parse(l), this.item.Database)).ToArray();
        }

        public Item AddVersion()
        {
            if (this.Count == 0)
                this.item.Data.Versions[this.item.Language.Name] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            return this.item;
        }

        public void RemoveVersion()
        {
            this.item.Data.Versions.Remove(this.item.Language.Name);
        }
    }

    public class ItemAxes
    {
        private readonly Item item;

        public ItemAxes(Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// Supports "ancestor-or-self::*[contains('&lt;ids&gt;', @@templateid)]": the nearest of the item and its
        /// ancestors whose template id is in the list.
        /// </summary>
        public Item SelectSingleItem(string query)
        {
            var match = Regex.Match(query, @"^ancestor-or-self::\*\[contains\('(?<ids>[^']*)', *@@templateid\)\]$");
            if (!match.Success)
                throw new NotSupportedException("Query not supported by this host: " + query);
            for (var current = this.item; current != null; current = current.Parent)
            {
                if (match.Groups["ids"].Value.IndexOf(current.TemplateID.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
                    return current;
            }

            return null;
        }

        public Item[] GetDescendants()
        {
            return this.item.Children.SelectMany(c => new[] { c }.Concat(c.Axes.GetDescendants())).ToArray();
        }
    }

    public class ItemPaths
    {
        private readonly Item item;

        public ItemPaths(Item item)
        {
            this.item = item;
        }

        public string FullPath
        {
            get { return this.item.FullPath; }
        }
    }

    /// <summary>
    /// This host keeps no access rights: every user may read and rename.
    /// </summary>
    public class ItemSecurity
    {
        public bool CanRead(User user)
        {
            return true;
        }

        public bool CanRename(User user)
        {
            return true;
        }
    }

    /// <summary>
    /// This host keeps no access rights: the context user may read and write every item.
    /// </summary>
    public class ItemAccess
    {
        public bool CanRead()
        {
            return true;
        }

        public bool CanWrite()
        {
            return true;
        }
    }

    /// <summary>
    /// A template item: sections (its children) holding field definitions (their children), and base templates.
    /// </summary>
    public class TemplateItem
    {
        public TemplateItem(Item innerItem)
        {
            this.InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public ID ID
        {
            get { return this.InnerItem.ID; }
        }

        public string Name
        {
            get { return this.InnerItem.Name; }
        }

        public string DisplayName
        {
            get { return this.InnerItem.DisplayName; }
        }

        /// <summary>
        /// The path under /sitecore/templates, e.g. "Commerce/Catalog Generated/Shoe".
        /// </summary>
        public string FullName
        {
            get
            {
                const string Root = "/sitecore/templates/";
                var path = this.InnerItem.FullPath;
                return path.StartsWith(Root, StringComparison.OrdinalIgnoreCase) ? path.Substring(Root.Length) : path;
            }
        }

        /// <summary>
        /// Own and inherited field definitions.
        /// </summary>
        public TemplateFieldItem[] Fields
        {
            get { return this.InnerItem.Database.GetTemplateFieldDefinitions(this.ID).Select(f => new TemplateFieldItem(new Item(f, this.InnerItem.Language, this.InnerItem.Database))).ToArray(); }
        }

        public static implicit operator TemplateItem(Item item)
        {
            return item == null ? null : new TemplateItem(item);
        }
    }

    public class TemplateSectionItem
    {
        public TemplateSectionItem(Item innerItem)
        {
            this.InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public string Name
        {
            get { return this.InnerItem.Name; }
        }
    }

    /// <summary>
    /// A field definition item; its fields Type, Title, Source and Shared ("1") describe the field.
    /// </summary>
    public class TemplateFieldItem
    {
        public TemplateFieldItem(Item innerItem)
        {
            this.InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public ID ID
        {
            get { return this.InnerItem.ID; }
        }

        public string Name
        {
            get { return this.InnerItem.Name; }
        }

        public string DisplayName
        {
            get { return this.InnerItem["__Display name"]; }
        }

        public string Type
        {
            get { return this.InnerItem["Type"]; }
        }

        public string Title
        {
            get { return this.InnerItem["Title"]; }
        }

        public string Source
        {
            get { return this.InnerItem["Source"]; }
        }

        public bool IsShared
        {
            get { return this.InnerItem["Shared"] == "1"; }
        }

        public TemplateSectionItem Section
        {
            get { return new TemplateSectionItem(this.InnerItem.Parent); }
        }

        public TemplateItem Template
        {
            get { return this.InnerItem.Parent.Parent; }
        }

        public static explicit operator TemplateFieldItem(Item item)
        {
            return item == null ? null : new TemplateFieldItem(item);
        }
    }
}

namespace Sitecore.Data.Fields
{
    public partial class Field
    {
        public Item InnerItem
        {
            get
            {
                var definition = this.Item.GetFieldDefinition(this.Name);
                return definition == null ? null : new Item(definition, this.Item.Language, this.Item.Database);
            }
        }

        /// <summary>
        /// The type its definition names (e.g. "Single-Line Text", "datetime"); empty without a definition.
        /// </summary>
        public string Type
        {
            get { return this.InnerItem?["Type"] ?? string.Empty; }
        }

        public bool CanRead
        {
            get { return true; }
        }

        public bool CanWrite
        {
            get { return true; }
        }
    }

    public partial class FieldCollection
    {
        public Field this[ID fieldId]
        {
            get { return this[this.item.GetFieldName(fieldId)]; }
        }

        /// <summary>
        /// Every field is in memory already.
        /// </summary>
        public void ReadAll()
        {
        }
    }

    /// <summary>
    /// A checkbox: checked when the value is "1".
    /// </summary>
    public class CheckboxField
    {
        private readonly Field field;

        public CheckboxField(Field field)
        {
            this.field = field;
        }

        public bool Checked
        {
            get { return this.field.Value == "1"; }
        }

        public static explicit operator CheckboxField(Field field)
        {
            return field == null ? null : new CheckboxField(field);
        }
    }

    /// <summary>
    /// A list of item ids separated by '|'.
    /// </summary>
    public class MultilistField
    {
        private readonly Field field;

        public MultilistField(Field field)
        {
            this.field = field;
        }

        public ID[] TargetIDs
        {
            get { return this.field.Value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID).Select(i => new ID(i)).ToArray(); }
        }

        public int Count
        {
            get { return this.TargetIDs.Length; }
        }

        /// <summary>
        /// The listed items that exist, in the field's language.
        /// </summary>
        public Item[] GetItems()
        {
            return this.TargetIDs.Select(i => this.field.Item.Database.GetItem(i, this.field.Item.Language)).Where(i => i != null).ToArray();
        }

        public static explicit operator MultilistField(Field field)
        {
            return field == null ? null : new MultilistField(field);
        }
    }

    public class LayoutField
    {
        private readonly Field field;

        public LayoutField(Field field)
        {
            this.field = field;
        }

        /// <summary>
        /// The layout XML; empty when the item has no layout field.
        /// </summary>
        public string Value
        {
            get { return this.field == null ? string.Empty : this.field.Value; }
        }
    }
}

namespace Sitecore.Layouts
{
    /// <summary>
    /// A layout definition: the XML of an item's layout field.
    /// </summary>
    public class LayoutDefinition
    {
        private LayoutDefinition(XDocument document)
        {
            this.Document = document;
        }

        public XDocument Document { get; private set; }

        /// <summary>
        /// The definition held in the XML, or null when there is none.
        /// </summary>
        public static LayoutDefinition Parse(string xml)
        {
            return string.IsNullOrWhiteSpace(xml) ? null : new LayoutDefinition(XDocument.Parse(xml));
        }
    }
}

namespace Sitecore.Collections
{
    public class IDList : IEnumerable<ID>
    {
        private readonly List<ID> ids = new List<ID>();

        public int Count
        {
            get { return this.ids.Count; }
        }

        public void Add(ID id)
        {
            if (!this.ids.Contains(id))
                this.ids.Add(id);
        }

        public bool Contains(ID id)
        {
            return this.ids.Contains(id);
        }

        public IEnumerator<ID> GetEnumerator()
        {
            return this.ids.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
