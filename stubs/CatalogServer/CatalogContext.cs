// Stand-in for the catalog server's catalog context and its XML import, over the one store of Catalog.cs (the items
// under the catalogs root). The import file: root MSCommerceCatalogCollection2; CatalogSchema with <Property name
// dataType> and <Definition name DefinitionType="category|product"> (<DefVariantProperty> children give a product
// definition variants); then <Catalog name ExternalId DefaultLanguage ReportingLanguage Languages Currency> holding
// <Category name Definition ExternalId> and <Product id Definition ExternalId Action> (Action "Delete" removes it),
// each with <ParentCategory>name</ParentCategory> (the first is where it sits), <Field name [language]>value</Field>
// and, for products, <Relationship name target> and <Variant id ExternalId> with fields. Imported schema becomes the
// templates under "Catalog Generated" (one per definition, "<name>Variant" for variants) with their properties as fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using Sitecore;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;

namespace CommerceServer.Core
{
    public enum AuthorizationMode
    {
        ThreadContext,
        NoAuthorization,
    }
}

namespace CommerceServer.Core.Catalog
{
    public enum ImportOperation
    {
        AddAndUpdate,
        ValidateAndImport,
    }

    public enum ImportMode
    {
        Full,
        Incremental,
    }

    public enum CatalogOperationsStatus
    {
        Working,
        InProgress,
        Cancelling,
        Failed,
        CompletedWithErrors,
        Completed,
    }

    /// <summary>
    /// Access to the catalog server on this machine, for one commerce site.
    /// </summary>
    public class CatalogSiteAgent
    {
        public string SiteName { get; set; }

        public AuthorizationMode AuthorizationMode { get; set; }

        public bool IgnoreInventorySystem { get; set; }
    }

    /// <summary>
    /// Access to the catalog server through its web service.
    /// </summary>
    public class CatalogServiceAgent
    {
        /// <summary>
        /// The URL is only stored. No web service is contacted here, unlike Commerce Server, whose
        /// service agent sends its calls to the catalog web service at that address.
        /// </summary>
        public CatalogServiceAgent(string serviceUrl)
        {
            this.ServiceUrl = serviceUrl;
        }

        public string ServiceUrl { get; private set; }

        /// <summary>
        /// Never read in this stub, so credentials set here have no effect.
        /// </summary>
        public ICredentials Credentials { get; set; }
    }

    public class CatalogImportOptions
    {
        public ImportOperation Operation { get; set; }

        public ImportMode Mode { get; set; }

        public bool ImportSchemaChanges { get; set; }
    }

    public class CatalogError
    {
        public int LineNumber { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// The state of an import; the stand-in's import has ended when ImportXml returns.
    /// </summary>
    public class ImportProgress
    {
        public CatalogOperationsStatus Status { get; internal set; }

        public List<CatalogError> Errors { get; } = new List<CatalogError>();

        /// <summary>
        /// Empty here because the status and errors are already final when ImportXml returns. In
        /// Commerce Server, Refresh fetches the current state of a running import.
        /// </summary>
        public void Refresh()
        {
        }
    }

    /// <summary>
    /// The catalogs of one commerce site. The store is the one of the whole solution, so the site is only its name.
    /// </summary>
    public class CatalogContext
    {
        private CatalogContext(string siteName)
        {
            this.SiteName = siteName;
        }

        public string SiteName { get; private set; }

        public static CatalogContext Create(CatalogSiteAgent agent)
        {
            // Only SiteName is taken from the agent. AuthorizationMode and IgnoreInventorySystem
            // change nothing here, whereas Commerce Server applies them to the context's
            // operations.
            return new CatalogContext(agent.SiteName);
        }

        public static CatalogContext Create(CatalogServiceAgent agent)
        {
            // The service URL is kept as SiteName, and the agent's Credentials are not used.
            return new CatalogContext(agent.ServiceUrl);
        }

        public ProductCatalog GetCatalog(string catalogName)
        {
            return CatalogStore.GetCatalog(catalogName, Context.Language);
        }

        /// <summary>
        /// Reads the file and applies it. Full mode replaces the contents of each catalog the file names, Incremental
        /// adds and updates. XML that cannot be applied gives errors with its line and status Failed; then no catalog
        /// data are changed (schema changes, imported first, stay).
        /// </summary>
        public ImportProgress ImportXml(CatalogImportOptions options, string fileName)
        {
            return new CatalogImport(options).Run(fileName);
        }

        /// <summary>
        /// The stand-in keeps no catalog caches: every read sees the store.
        /// </summary>
        public void RefreshCache()
        {
        }

        /// <summary>
        /// Empty for the same reason as RefreshCache: there is no per-site cache to clear.
        /// </summary>
        public void RefreshSiteCache()
        {
        }
    }

    internal class CatalogImport
    {
        private static readonly ID TemplateTemplate = new ID("{CFF8BE9C-D7A8-44B7-BB33-BE3DF3B5E9D8}");

        private static readonly ID SectionTemplate = new ID("{FF9D2708-4D89-499C-9577-F20F1631194E}");

        private static readonly ID FieldTemplate = new ID("{D8F55F12-91EA-4F89-87C8-A4027C7FA854}");

        private static readonly ID FolderTemplate = new ID("{769B66F8-D30C-464D-BD25-122B730DB28B}");

        private static readonly Dictionary<string, string> FieldTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "number", "Number" }, { "currency", "Number" }, { "boolean", "Checkbox" }, { "datetime", "datetime" },
        };

        private readonly CatalogImportOptions options;

        /// <summary>
        /// The status starts as Completed and can only change to Failed. So Working, InProgress,
        /// Cancelling and CompletedWithErrors never occur here, while Commerce Server reports a
        /// running import as in progress.
        /// </summary>
        private readonly ImportProgress progress = new ImportProgress { Status = CatalogOperationsStatus.Completed };

        private readonly Database database = CatalogStore.Database;

        private readonly Language language = Context.Language;

        internal CatalogImport(CatalogImportOptions options)
        {
            this.options = options;
        }

        internal ImportProgress Run(string fileName)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(fileName, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                return this.Fail(e.LineNumber, e.Message);
            }
            catch (IOException e)
            {
                return this.Fail(0, e.Message);
            }

            var root = document.Root;
            if (root.Name != "MSCommerceCatalogCollection2")
                return this.Fail(Line(root), "The root element must be MSCommerceCatalogCollection2.");
            var schema = root.Element("CatalogSchema");
            if (schema != null && this.options.ImportSchemaChanges)
            {
                this.CheckSchema(schema);
                if (this.progress.Errors.Count == 0)
                    this.ImportSchema(schema);
            }

            var catalogs = root.Elements("Catalog").ToList();
            foreach (var catalog in catalogs)
                this.CheckCatalog(catalog);
            if (this.progress.Errors.Count > 0)
                return this.Fail(0, null);
            foreach (var catalog in catalogs)
                this.ImportCatalog(catalog);
            return this.progress;
        }

        private static int Line(XObject node)
        {
            return ((IXmlLineInfo)node).LineNumber;
        }

        private static string FieldName(XElement field)
        {
            var name = (string)field.Attribute("name");
            return name == "DisplayName" ? "__Display name" : name;
        }

        private static ID IdOf(XElement element)
        {
            Guid id;
            return Guid.TryParse((string)element.Attribute("ExternalId"), out id) && id != Guid.Empty ? new ID(id) : ID.NewID;
        }

        private static Language LanguageOf(string culture)
        {
            return Language.Parse(CommerceUtility.ConvertCultureToLanguage(CultureInfo.GetCultureInfo(culture).Name));
        }

        private ImportProgress Fail(int line, string message)
        {
            if (message != null)
                this.progress.Errors.Add(new CatalogError { LineNumber = line, Message = message });
            this.progress.Status = CatalogOperationsStatus.Failed;
            return this.progress;
        }

        private void Error(XObject node, string message)
        {
            this.progress.Errors.Add(new CatalogError { LineNumber = Line(node), Message = message });
        }

        private void CheckSchema(XElement schema)
        {
            foreach (var property in schema.Elements("Property").Where(p => string.IsNullOrEmpty((string)p.Attribute("name"))))
                this.Error(property, "A property needs a name.");
            foreach (var definition in schema.Elements("Definition"))
            {
                var type = (string)definition.Attribute("DefinitionType");
                if (string.IsNullOrEmpty((string)definition.Attribute("name")) || (type != "category" && type != "product"))
                    this.Error(definition, "A definition needs a name and the DefinitionType category or product.");
            }
        }

        /// <summary>
        /// One template per definition under Catalog Generated, deriving from the category or product template, with
        /// a field for each property it does not inherit: a category's own properties, every property of the schema
        /// for products and, in "&lt;name&gt;Variant", for the variants of a product definition with variant properties.
        /// </summary>
        private void ImportSchema(XElement schema)
        {
            var properties = schema.Elements("Property").Where(p => (string)p.Attribute("name") != "DisplayName").ToList();
            var folder = this.Child(this.database.GetItem("/sitecore/templates/Commerce").Data, "Catalog Generated", FolderTemplate);
            foreach (var definition in schema.Elements("Definition"))
            {
                var name = (string)definition.Attribute("name");
                if ((string)definition.Attribute("DefinitionType") == "category")
                {
                    this.ImportTemplate(folder, name, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate, properties.Where(p => definition.Elements("DefProperty").Any(d => d.Value == (string)p.Attribute("name"))).ToList());
                    continue;
                }

                this.ImportTemplate(folder, name, CommerceConstants.KnownTemplateIds.CommerceProductTemplate, properties);
                if (definition.Elements("DefVariantProperty").Any())
                    this.ImportTemplate(folder, name + "Variant", CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate, properties);
            }
        }

        private void ImportTemplate(ItemData folder, string name, ID baseTemplate, List<XElement> properties)
        {
            var template = this.Child(folder, name, TemplateTemplate);
            template.SharedFields["__Base template"] = baseTemplate.ToString();
            var section = this.Child(template, "Commerce", SectionTemplate);
            var inherited = this.database.GetTemplateFieldDefinitions(baseTemplate).Select(f => f.Name).ToList();
            foreach (var property in properties.Where(p => !inherited.Contains((string)p.Attribute("name"), StringComparer.OrdinalIgnoreCase)))
            {
                string type;
                var field = this.Child(section, (string)property.Attribute("name"), FieldTemplate);
                field.SharedFields["Type"] = FieldTypes.TryGetValue((string)property.Attribute("dataType") ?? string.Empty, out type) ? type : "Single-Line Text";
            }
        }

        private ItemData Child(ItemData parent, string name, ID template)
        {
            return parent.Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) ?? this.database.AddItem(parent, name, template, null);
        }

        /// <summary>
        /// The generated template of a definition when it derives from the expected commerce template.
        /// </summary>
        private Item TemplateOf(string definition, ID baseTemplate)
        {
            var template = string.IsNullOrEmpty(definition) ? null : this.database.GetItem("/sitecore/templates/Commerce/Catalog Generated/" + definition);
            return template != null && this.database.InheritsFrom(template.ID, baseTemplate) ? template : null;
        }

        private void CheckCatalog(XElement catalog)
        {
            var name = (string)catalog.Attribute("name");
            if (string.IsNullOrEmpty(name))
            {
                this.Error(catalog, "A catalog needs a name.");
                return;
            }

            Func<string, bool, bool> known = (entry, category) => catalog.Elements(category ? "Category" : "Product").Any(e => string.Equals((string)e.Attribute(category ? "name" : "id"), entry, StringComparison.OrdinalIgnoreCase))
                || CatalogStore.FindEntry(name, entry, category, this.language) != null;
            foreach (var entry in catalog.Elements("Category").Concat(catalog.Elements("Product").Where(p => (string)p.Attribute("Action") != "Delete")))
            {
                var category = entry.Name == "Category";
                var definition = (string)entry.Attribute("Definition");
                this.CheckFields(entry, this.TemplateOf(definition, category ? CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate : CommerceConstants.KnownTemplateIds.CommerceProductTemplate), definition);
                foreach (var parent in entry.Elements("ParentCategory").Where(p => !known(p.Value, true)))
                    this.Error(parent, "The category " + parent.Value + " does not exist in catalog " + name + ".");
                foreach (var relationship in entry.Elements("Relationship").Where(r => !known((string)r.Attribute("target"), false)))
                    this.Error(relationship, "The product " + (string)relationship.Attribute("target") + " does not exist in catalog " + name + ".");
                foreach (var variant in entry.Elements("Variant"))
                    this.CheckFields(variant, this.TemplateOf(definition + "Variant", CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate), definition + "Variant");
            }
        }

        private void CheckFields(XElement entry, Item template, string definition)
        {
            if (template == null)
            {
                this.Error(entry, "The definition " + definition + " does not exist.");
                return;
            }

            var fields = this.database.GetTemplateFieldDefinitions(template.ID).Select(f => f.Name).ToList();
            foreach (var field in entry.Elements("Field").Where(f => !fields.Contains(FieldName(f), StringComparer.OrdinalIgnoreCase)))
                this.Error(field, "The property " + (string)field.Attribute("name") + " is not part of definition " + definition + ".");
        }

        private void ImportCatalog(XElement element)
        {
            var name = (string)element.Attribute("name");
            var catalog = CatalogStore.GetCatalogItem(name, this.language);
            if (catalog == null)
                catalog = this.database.GetItem(this.database.AddItem(this.database.GetItem(CommerceConstants.KnownItemIds.CatalogsItem).Data, name, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate, IdOf(element)).ID, this.language);
            else if (this.options.Mode == ImportMode.Full)
                catalog.Children.Where(c => CatalogStore.IsCategory(c) || CatalogStore.IsProduct(c)).ToList().ForEach(c => c.Delete());
            catalog.Data.SharedFields["CatalogName"] = name;
            foreach (var attribute in new[] { "DefaultLanguage", "ReportingLanguage" }.Where(a => !string.IsNullOrEmpty((string)element.Attribute(a))))
                catalog.Data.SharedFields[attribute] = CultureInfo.GetCultureInfo((string)element.Attribute(attribute)).Name;
            catalog.Data.SharedFields["Currency"] = (string)element.Attribute("Currency") ?? string.Empty;
            foreach (var culture in ((string)element.Attribute("Languages") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                this.database.GetItem(catalog.ID, LanguageOf(culture))["__Display name"] = name;
            this.WriteFields(catalog, element);

            var categories = element.Elements("Category").ToList();
            while (categories.Count > 0)
            {
                var ready = categories.Where(c => c.Elements("ParentCategory").All(p => CatalogStore.FindEntry(name, p.Value, true, this.language) != null)).ToList();
                foreach (var category in ready.Count > 0 ? ready : categories)
                    this.ImportEntry(catalog, category, (string)category.Attribute("name"), CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate);
                categories = categories.Except(ready.Count > 0 ? ready : categories).ToList();
            }

            var products = new List<Tuple<XElement, Item>>();
            foreach (var product in element.Elements("Product"))
            {
                var id = (string)product.Attribute("id");
                if ((string)product.Attribute("Action") == "Delete")
                    CatalogStore.FindEntry(name, id, false, this.language)?.Delete();
                else
                    products.Add(Tuple.Create(product, this.ImportEntry(catalog, product, id, CommerceConstants.KnownTemplateIds.CommerceProductTemplate)));
            }

            foreach (var product in products)
            {
                var relationships = product.Item1.Elements("Relationship").Select((r, rank) => new StoredRelationship { Id = Guid.NewGuid(), To = CatalogStore.FindEntry(name, (string)r.Attribute("target"), false, this.language).ID.Guid, Name = (string)r.Attribute("name"), Rank = rank });
                product.Item2.Data.SharedFields["RelationshipList"] = StoredRelationship.Write(relationships);
                var variants = product.Item1.Elements("Variant").ToList();
                product.Item2.Children.Where(v => variants.All(e => (string)e.Attribute("id") != v.Name)).ToList().ForEach(v => v.Delete());
                foreach (var variant in variants)
                {
                    var item = product.Item2.Children.FirstOrDefault(v => v.Name == (string)variant.Attribute("id"))
                        ?? this.database.GetItem(this.database.AddItem(product.Item2.Data, (string)variant.Attribute("id"), this.TemplateOf((string)product.Item1.Attribute("Definition") + "Variant", CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate).ID, IdOf(variant)).ID, this.language);
                    item.Data.SharedFields["CatalogName"] = name;
                    this.WriteFields(item, variant);
                }
            }
        }

        /// <summary>
        /// Adds or updates a category or product: it sits under its first parent category (else the catalog), further
        /// parents are listed in ParentCategories.
        /// </summary>
        private Item ImportEntry(Item catalog, XElement element, string name, ID baseTemplate)
        {
            var parents = element.Elements("ParentCategory").Select(p => CatalogStore.FindEntry(catalog.Name, p.Value, true, this.language)).Where(p => p != null).ToList();
            var parent = parents.FirstOrDefault() ?? catalog;
            var template = this.TemplateOf((string)element.Attribute("Definition"), baseTemplate).ID;
            var item = CatalogStore.FindEntry(catalog.Name, name, baseTemplate == CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate, this.language);
            if (item == null)
            {
                item = this.database.GetItem(this.database.AddItem(parent.Data, name, template, IdOf(element)).ID, this.language);
            }
            else
            {
                item.Data.TemplateID = template;
                if (item.Parent.ID != parent.ID)
                    item.MoveTo(parent);
            }

            item.Data.SharedFields["CatalogName"] = catalog.Name;
            item.Data.SharedFields["PrimaryParentCategory"] = parents.Count > 0 ? parent.ID.ToString() : string.Empty;
            item.Data.SharedFields["ParentCategories"] = string.Join("|", parents.Skip(1).Select(p => p.ID.ToString()));
            this.WriteFields(item, element);
            return item;
        }

        /// <summary>
        /// A field with a language goes into that language's version, one without into the shared fields.
        /// </summary>
        private void WriteFields(Item item, XElement element)
        {
            foreach (var field in element.Elements("Field"))
            {
                var culture = (string)field.Attribute("language");
                if (culture == null)
                    item.Data.SharedFields[FieldName(field)] = field.Value;
                else
                    this.database.GetItem(item.ID, LanguageOf(culture))[FieldName(field)] = field.Value;
            }
        }
    }
}
