// Stand-in for the host platform's content databases: in-memory item trees (master, web, core, ...) loaded from the
// item files App_Data/Items/**/*.xml under the site or program folder, each <items database="name"> holding nested
// <item id name template> elements with <field name> values (shared) and <version language> blocks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Collections;
using Sitecore.Configuration;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace Sitecore.Data
{
    public partial class ID
    {
        public static readonly ID Null = new ID(Guid.Empty);

        private readonly Guid guid;

        public ID(Guid guid)
        {
            this.guid = guid;
        }

        public ID(string id) : this(Guid.Parse(id))
        {
        }

        public bool IsNull
        {
            get { return this.guid == Guid.Empty; }
        }

        public static ID NewID
        {
            get { return new ID(Guid.NewGuid()); }
        }

        public static ID Parse(string id)
        {
            return new ID(id);
        }

        public static ID Parse(Guid id)
        {
            return new ID(id);
        }

        public static bool TryParse(string value, out ID result)
        {
            Guid guid;
            result = Guid.TryParse(value, out guid) ? new ID(guid) : null;
            return result != null;
        }

        public static bool IsID(string value)
        {
            Guid guid;
            return Guid.TryParse(value, out guid);
        }

        public static bool IsNullOrEmpty(ID id)
        {
            return (object)id == null || id.IsNull;
        }

        public Guid ToGuid()
        {
            return this.guid;
        }

        public static bool operator ==(ID left, ID right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ID left, ID right)
        {
            return !Equals(left, right);
        }

        public override bool Equals(object obj)
        {
            return obj is ID && ((ID)obj).guid == this.guid;
        }

        public override int GetHashCode()
        {
            return this.guid.GetHashCode();
        }

        /// <summary>
        /// Upper-case with braces, e.g. {11111111-1111-1111-1111-111111111111}.
        /// </summary>
        public override string ToString()
        {
            return this.guid.ToString("B").ToUpperInvariant();
        }
    }

    /// <summary>
    /// Stored state of one item: shared fields and, per language, versioned fields.
    /// </summary>
    public class ItemData
    {
        public ID ID { get; set; }

        public string Name { get; set; }

        public ID TemplateID { get; set; }

        public ItemData Parent { get; set; }

        public List<ItemData> Children { get; } = new List<ItemData>();

        public Dictionary<string, string> SharedFields { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// There is one field set per language, with no version numbers; Sitecore keeps numbered
        /// versions in each language and reads the latest of them.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Versions { get; } = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
    }

    public partial class Database
    {
        public static readonly ID RootID = new ID("{11111111-1111-1111-1111-111111111111}");

        private static readonly Dictionary<string, Database> Databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

        private readonly Dictionary<ID, ItemData> items = new Dictionary<ID, ItemData>();

        private Database(string name)
        {
            this.Name = name;
            var root = new ItemData { ID = RootID, Name = "sitecore", TemplateID = ID.Null };
            this.items[root.ID] = root;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The database of that name, with the items of every item file that names it.
        /// </summary>
        public static Database GetDatabase(string name)
        {
            lock (Databases)
            {
                Database database;
                if (!Databases.TryGetValue(name, out database))
                {
                    // Any name gives a database here. It is made and filled from the item files on
                    // first use, then kept for the process. Sitecore knows only the databases its
                    // configuration defines, and fails for any other name.
                    database = new Database(name);
                    database.LoadItemFiles();
                    Databases[name] = database;
                }

                return database;
            }
        }

        public Item GetRootItem()
        {
            return this.GetItem(RootID);
        }

        public Item GetItem(ID itemId)
        {
            return this.GetItem(itemId, Context.Language);
        }

        public Item GetItem(ID itemId, Language language)
        {
            ItemData data;
            return (object)itemId != null && this.items.TryGetValue(itemId, out data) ? new Item(data, language, this) : null;
        }

        public Item GetItem(string pathOrId)
        {
            return this.GetItem(pathOrId, Context.Language);
        }

        /// <summary>
        /// An ID in either form, or a path from /sitecore, compared without case.
        /// </summary>
        public Item GetItem(string pathOrId, Language language)
        {
            ID id;
            if (ID.TryParse(pathOrId, out id))
                return this.GetItem(id, language);
            var data = this.items[RootID];
            foreach (var name in pathOrId.Trim('/').Split('/').Skip(1))
            {
                data = data.Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                if (data == null)
                    return null;
            }

            return string.Equals(pathOrId.Trim('/').Split('/')[0], "sitecore", StringComparison.OrdinalIgnoreCase) ? new Item(data, language, this) : null;
        }

        /// <summary>
        /// Adds a new item under the parent; the caller sets its fields.
        /// </summary>
        public ItemData AddItem(ItemData parent, string name, ID templateId, ID itemId)
        {
            var data = new ItemData { ID = itemId ?? ID.NewID, Name = name, TemplateID = templateId ?? ID.Null, Parent = parent };
            parent.Children.Add(data);
            this.items[data.ID] = data;
            this.ForgetTemplates();
            return data;
        }

        public void RemoveItem(ItemData data)
        {
            foreach (var child in data.Children.ToList())
                this.RemoveItem(child);
            data.Parent?.Children.Remove(data);
            this.items.Remove(data.ID);
            this.ForgetTemplates();
        }

        private void LoadItemFiles()
        {
            var folder = Path.Combine(ConfigReader.RootFolder, "App_Data", "Items");
            if (!Directory.Exists(folder))
                return;
            foreach (var file in Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                var document = XDocument.Load(file);
                if (!string.Equals((string)document.Root.Attribute("database"), this.Name, StringComparison.OrdinalIgnoreCase))
                    continue;
                foreach (var element in document.Root.Elements("item"))
                {
                    var parent = (string)element.Attribute("parent");
                    this.LoadItem(parent == null ? this.items[RootID] : this.GetItem(parent, Context.Language).Data, element);
                }
            }
        }

        private void LoadItem(ItemData parent, XElement element)
        {
            var id = (string)element.Attribute("id");
            var template = (string)element.Attribute("template");
            var name = (string)element.Attribute("name");

            // An item without an id that is already there under that name (a folder that several files fill) is
            // added to rather than doubled.
            var data = id == null ? parent.Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) : null;
            data = data ?? this.AddItem(parent, name, template == null ? null : new ID(template), id == null ? null : new ID(id));
            foreach (var field in element.Elements("field"))
                data.SharedFields[(string)field.Attribute("name")] = field.Value;
            foreach (var version in element.Elements("version"))
            {
                var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var field in version.Elements("field"))
                    fields[(string)field.Attribute("name")] = field.Value;
                data.Versions[(string)version.Attribute("language")] = fields;
            }

            foreach (var child in element.Elements("item"))
                this.LoadItem(data, child);
        }
    }
}

namespace Sitecore.Data.Items
{
    /// <summary>
    /// One item in one language: fields of that language's version, else shared fields.
    /// </summary>
    public partial class Item : BaseItem
    {
        public Item(ItemData data, Language language, Database database)
        {
            this.Data = data;
            this.Language = language;
            this.Database = database;
        }

        public ItemData Data { get; private set; }

        public ID ID
        {
            get { return this.Data.ID; }
        }

        public string Name
        {
            get { return this.editedName ?? this.Data.Name; }
            set { if (this.edits != null) this.editedName = value; else this.Data.Name = value; }
        }

        public string DisplayName
        {
            get
            {
                var displayName = this["__Display name"];
                return string.IsNullOrEmpty(displayName) ? this.Name : displayName;
            }
        }

        public ID TemplateID
        {
            get { return this.Data.TemplateID; }
        }

        public string TemplateName
        {
            get { return this.Database.GetItem(this.TemplateID, this.Language)?.Name ?? string.Empty; }
        }

        public Language Language { get; private set; }

        public Database Database { get; private set; }

        public Item Parent
        {
            get { return this.Data.Parent == null ? null : new Item(this.Data.Parent, this.Language, this.Database); }
        }

        public ChildList Children
        {
            // Children come in the order they were loaded or added; Sitecore orders them by their
            // sort order field and then by name.
            get { return new ChildList(this.Data.Children.Select(c => new Item(c, this.Language, this.Database))); }
        }

        public bool HasChildren
        {
            get { return this.Data.Children.Count > 0; }
        }

        public string FullPath
        {
            get { return (this.Parent == null ? string.Empty : this.Parent.FullPath) + "/" + this.Name; }
        }

        public override FieldCollection Fields
        {
            get { return new FieldCollection(this); }
        }

        /// <summary>
        /// The field's value, "" when the item has none. Setting writes this language's version.
        /// </summary>
        public string this[string fieldName]
        {
            // No standard value is read. A field the item doesn't hold gives "", whereas Sitecore
            // falls back to the value in the template's __Standard Values item.
            get
            {
                Dictionary<string, string> version;
                string value;
                if (this.edits != null && this.edits.TryGetValue(fieldName, out value))
                    return value;
                if (this.Language != null && this.Data.Versions.TryGetValue(this.Language.Name, out version) && version.TryGetValue(fieldName, out value))
                    return value;
                return this.Data.SharedFields.TryGetValue(fieldName, out value) ? value : string.Empty;
            }

            // Outside BeginEdit, the value is written straight to the stored data; Sitecore throws
            // for a field write on an item that is not in editing mode.
            set
            {
                if (!this.AcceptsField(fieldName))
                    return;
                if (this.edits != null)
                {
                    this.edits[fieldName] = value;
                    return;
                }

                if (this.Data.SharedFields.ContainsKey(fieldName) || this.Language == null || this.IsSharedField(fieldName))
                {
                    this.Data.SharedFields[fieldName] = value;
                    return;
                }

                Dictionary<string, string> version;
                if (!this.Data.Versions.TryGetValue(this.Language.Name, out version))
                    this.Data.Versions[this.Language.Name] = version = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                version[fieldName] = value;
            }
        }

        /// <summary>
        /// Names of every field the item holds in this language, shared ones included.
        /// </summary>
        public IEnumerable<string> FieldNames
        {
            get
            {
                Dictionary<string, string> version;
                var names = this.Data.SharedFields.Keys.AsEnumerable();
                if (this.Language != null && this.Data.Versions.TryGetValue(this.Language.Name, out version))
                    names = names.Union(version.Keys, StringComparer.OrdinalIgnoreCase);
                return names.Union(this.TemplateFieldNames, StringComparer.OrdinalIgnoreCase).ToList();
            }
        }
    }
}

namespace Sitecore.Data.Fields
{
    public partial class Field
    {
        public Field(Item item, string name)
        {
            this.Item = item;
            this.Name = name;
        }

        public Item Item { get; private set; }

        public string Name { get; private set; }

        public string Value
        {
            get { return this.Item[this.Name]; }
            set { this.Item[this.Name] = value; }
        }

        public override string ToString()
        {
            return this.Value;
        }
    }

    public partial class FieldCollection : IEnumerable<Field>
    {
        private readonly Item item;

        public FieldCollection(Item item)
        {
            this.item = item;
        }

        /// <summary>
        /// Null when the item holds no field of that name (or id, in either form).
        /// </summary>
        public Field this[string name]
        {
            get
            {
                name = ID.IsID(name) ? this.item.GetFieldName(new ID(name)) : name;
                return this.item.FieldNames.Contains(name, StringComparer.OrdinalIgnoreCase) ? new Field(this.item, name) : null;
            }
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return this.item.FieldNames.Select(n => new Field(this.item, n)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}

namespace Sitecore.Collections
{
    public class ChildList : IEnumerable<Item>
    {
        private readonly List<Item> items;

        public ChildList(IEnumerable<Item> items)
        {
            this.items = items.ToList();
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public Item this[int index]
        {
            get { return this.items[index]; }
        }

        public Item this[string name]
        {
            get { return this.items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<Item> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
