using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.DataExchange;

namespace DataExchange.Commerce.Models
{
    /// <summary>
    /// Base of every exported record: ids, and plugins created on first use.
    /// </summary>
    public class CommerceEntity
    {
        private readonly List<IPlugin> plugins = new List<IPlugin>();

        public string Id { get; set; }

        public string ExternalId { get; set; }

        public string ExternalSettings { get; set; }

        /// <summary>
        /// The entity's plugin of type T, created and kept on the first call.
        /// </summary>
        public T GetPlugin<T>() where T : class, IPlugin, new()
        {
            var plugin = this.plugins.OfType<T>().FirstOrDefault();
            if (plugin == null)
            {
                plugin = new T();
                this.plugins.Add(plugin);
            }

            return plugin;
        }

        /// <summary>
        /// Escapes &amp; first, then &lt; &gt; " ', and turns | and = into spaces, since they separate
        /// name=value lists. Null input throws.
        /// </summary>
        public string XmlEncode(string input)
        {
            return input.Replace("&", "&amp;")
                .Replace("<", "&lt;")
                .Replace(">", "&gt;")
                .Replace("\"", "&quot;")
                .Replace("'", "&apos;")
                .Replace("|", " ")
                .Replace("=", " ");
        }
    }

    /// <summary>
    /// The channel as exported: its configuration, catalogs, categories and attributes.
    /// </summary>
    public class CommerceChannel : CommerceEntity
    {
        public string ExternalChannelId { get; set; }

        public string BingMapsApiKey { get; set; }

        public string CountryRegionIsoCode { get; set; }

        public string CompanyCurrency { get; set; }

        public string CountryRegionId { get; set; }

        public string Currencies { get; set; }

        public string DefaultLanguageId { get; set; }

        public string TimeZoneInfoId { get; set; }

        public string CategoryHierarchyId { get; set; }

        public string PublishStatus { get; set; }

        public string PublishStatusMessage { get; set; }

        public string DefaultCustomerAccount { get; set; }

        public string OnlineChannelName { get; set; }

        /// <summary>
        /// Specific culture names, comma-joined.
        /// </summary>
        public string Languages { get; set; }

        public List<CommerceCatalog> Catalogs { get; } = new List<CommerceCatalog>();

        public List<CommerceCategory> Categories { get; } = new List<CommerceCategory>();

        /// <summary>
        /// Pairs rather than a dictionary, so one key may appear twice.
        /// </summary>
        public List<KeyValuePair<string, AttributeCommerce>> Attributes { get; } = new List<KeyValuePair<string, AttributeCommerce>>();
    }

    public class CommerceCatalog : CommerceEntity
    {
        public string Name { get; set; }

        public Localized<string> DisplayName { get; set; }

        public DateTime LastModified { get; set; }

        public string Locale { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Currency { get; set; }

        public string WeightMeasuringUnits { get; set; }

        public string DefaultLanguage { get; set; }

        public string ReportingLanguage { get; set; }

        public string Languages { get; set; }

        public List<CommerceProduct> ChildProducts { get; } = new List<CommerceProduct>();
    }

    public class CommerceCategory : CommerceEntity
    {
        public string Definition { get; set; }

        public string Name { get; set; }

        public string IsSearchable { get; set; }

        public string PrimaryParentCategory { get; set; }

        public DateTime LastModified { get; set; }

        public string Brand { get; set; }

        /// <summary>
        /// Image names joined by |, image item ids once mapped.
        /// </summary>
        public string Images { get; set; }

        public string CategoryDataSource { get; set; }

        public Localized<string> DisplayName { get; set; }

        public Localized<string> Description { get; set; }
    }

    public class CommerceProduct : CommerceEntity
    {
        public string Definition { get; set; }

        public string ProductId { get; set; }

        public bool IsKit { get; set; }

        public bool UseCategoryPricing { get; set; }

        public string PrimaryParentCategory { get; set; }

        public Money ListPrice { get; set; }

        public Money AdjustedPrice { get; set; }

        public DateTime LastModified { get; set; }

        public string Images { get; set; }

        public string ItemNumber { get; set; }

        /// <summary>
        /// Add or Delete.
        /// </summary>
        public string Action { get; set; }

        public bool OnSale { get; set; }

        /// <summary>
        /// Kit lines "component:substitute:…" joined by |; empty for a product that is no kit.
        /// </summary>
        public string KitComposition { get; set; } = string.Empty;

        public string DisplayName { get; set; }

        public List<string> CategoryIds { get; } = new List<string>();

        public List<string> RelatedCategoryIds { get; } = new List<string>();

        public List<KeyValuePair<string, string>> BaseProperties { get; } = new List<KeyValuePair<string, string>>();

        public LocalizedList<string> TranslatedProperties { get; } = new LocalizedList<string>();

        /// <summary>
        /// Back-office properties that no definition maps, by name.
        /// </summary>
        public Dictionary<string, object> DynamicsProductProperties { get; } = new Dictionary<string, object>();
    }

    public class CommerceProductMaster : CommerceProduct
    {
        public List<CommerceProductVariant> Variants { get; } = new List<CommerceProductVariant>();
    }

    public class CommerceProductVariant : CommerceEntity
    {
        public string VariantId { get; set; }

        public Money ListPrice { get; set; }

        public DateTime LastModified { get; set; }

        public string Images { get; set; }

        public string Rank { get; set; }

        public List<KeyValuePair<string, string>> BaseProperties { get; } = new List<KeyValuePair<string, string>>();

        public LocalizedList<string> TranslatedProperties { get; } = new LocalizedList<string>();

        public Dictionary<string, object> DynamicsVariantProperties { get; } = new Dictionary<string, object>();
    }

    /// <summary>
    /// A property of a product definition: its name in the export, its back-office name, and whether variants
    /// carry it.
    /// </summary>
    public class CommerceProductProperty
    {
        public string Name { get; set; }

        public string AxName { get; set; }

        public bool IsVariant { get; set; }
    }

    public class AttributeCommerce
    {
        public string Name { get; set; }

        public Localized<string> DisplayName { get; set; }

        public string DataType { get; set; }

        public string MapToName { get; set; }

        public bool IsVariantAttribute { get; set; }

        public bool IsPreExisting { get; set; }
    }

    public class Money
    {
        public string Currency { get; set; }

        public decimal Value { get; set; }
    }

    /// <summary>
    /// Values by culture; a culture added twice throws.
    /// </summary>
    public class Localized<T>
    {
        public Localized()
        {
        }

        public Localized(string culture, T value)
        {
            this.Values.Add(culture, value);
        }

        public Dictionary<string, T> Values { get; } = new Dictionary<string, T>();

        public void Add(string culture, T value)
        {
            this.Values.Add(culture, value);
        }
    }

    /// <summary>
    /// Named lists of name/value pairs (for instance one per culture), in insertion order.
    /// </summary>
    public class LocalizedList<T>
    {
        public List<LocalizedListItem<T>> List { get; } = new List<LocalizedListItem<T>>();

        public LocalizedListItem<T> Add(string name)
        {
            var item = new LocalizedListItem<T> { Name = name };
            this.List.Add(item);
            return item;
        }
    }

    public class LocalizedListItem<T>
    {
        public string Name { get; set; }

        public List<KeyValuePair<string, T>> List { get; } = new List<KeyValuePair<string, T>>();
    }

    /// <summary>
    /// The kit settings of a product.
    /// </summary>
    public class KitContext : IPlugin
    {
        public string ProductId { get; set; }

        public bool DisassembleAtRegister { get; set; }
    }

    /// <summary>
    /// A named link from one entity to another, known by id and type (and as an object when at hand).
    /// </summary>
    public class CommerceRelationship : CommerceEntity
    {
        public string RelationshipName { get; set; }

        public string FromId { get; set; }

        public string FromEntityType { get; set; }

        public string ToId { get; set; }

        public string ToEntityType { get; set; }

        public CommerceEntity FromEntity { get; set; }

        public CommerceEntity ToEntity { get; set; }
    }
}

namespace DataExchange.Commerce.Models.Endpoints
{
    /// <summary>
    /// Base of the classes that name an endpoint item's fields.
    /// </summary>
    public class CommerceEndpointItemModel
    {
    }
}

namespace DataExchange.Commerce.Models.PipelineSteps
{
    /// <summary>
    /// Base of the classes that name a step item's fields.
    /// </summary>
    public class CommerceStepItemModel
    {
    }
}
