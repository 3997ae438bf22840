// Stand-in for the retail commerce runtime's configuration, principals, change tracking anchors and catalog data model
// (Microsoft.Dynamics.Commerce.Runtime.Configuration, .Data, .DataModel): what the catalog extract reads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Newtonsoft.Json;
using Sitecore.Configuration;

namespace Microsoft.Dynamics.Commerce.Runtime
{
    /// <summary>Who a runtime works for: a channel (0 for none) and roles.</summary>
    public class CommerceIdentity
    {
        public CommerceIdentity(long channelId, IEnumerable<string> roles)
        {
            this.ChannelId = channelId;
        }

        internal long ChannelId { get; }
    }

    public class CommercePrincipal
    {
        public CommercePrincipal(CommerceIdentity identity)
        {
            this.Identity = identity;
        }

        /// <summary>A principal of no channel.</summary>
        public static CommercePrincipal AnonymousPrincipal
        {
            get { return new CommercePrincipal(new CommerceIdentity(0, new string[0])); }
        }

        internal CommerceIdentity Identity { get; }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Configuration
{
    public static class CommerceRuntimeConfigurationManager
    {
        /// <summary>
        /// The named section of the host's configuration (an element under &lt;sitecore&gt; whose attributes are the
        /// settings: seedFile, a path relative to the program folder, and defaultChannelId), or null.
        /// </summary>
        public static NameValueCollection GetConfigurationSection(string sectionName)
        {
            var element = ConfigReader.Root.SelectSingleNode(sectionName) as XmlElement;
            if (element == null)
            {
                return null;
            }

            var section = new NameValueCollection();
            foreach (XmlAttribute attribute in element.Attributes)
            {
                section[attribute.Name] = attribute.Value;
            }

            return section;
        }
    }

    /// <summary>The runtime's settings and connection; the connection string is kept but opens nothing.</summary>
    public class CommerceRuntimeConfiguration
    {
        public CommerceRuntimeConfiguration(NameValueCollection section, string connectionString, bool useDefaultConnection)
        {
            this.Section = section;
        }

        internal NameValueCollection Section { get; }

        internal RetailSeed Seed { get; private set; }

        /// <summary>Opens the back office of the seed file that the section names.</summary>
        public void Initialize()
        {
            var seedFile = this.Section?["seedFile"];
            if (string.IsNullOrEmpty(seedFile))
            {
                throw new ConfigurationException("Microsoft_Dynamics_Commerce_Runtime_ConfigurationSettingNotFound");
            }

            this.Seed = CommerceRuntime.LoadSeed(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, seedFile));
        }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.Data
{
    /// <summary>
    /// How far product change tracking has been read: changes after the anchor are new. A new set stands before every
    /// change.
    /// </summary>
    public class ProductChangeTrackingAnchorSet
    {
        internal DateTimeOffset Anchor { get; set; } = DateTimeOffset.MinValue;

        /// <summary>The token that a channel stores as its sync anchor: the anchor's UTC ticks.</summary>
        public static char[] GetSynchronizationTokenFromAnchorSet(ProductChangeTrackingAnchorSet anchorSet, int version)
        {
            return anchorSet.Anchor.UtcTicks.ToString(System.Globalization.CultureInfo.InvariantCulture).ToCharArray();
        }

        /// <summary>The set a token stands for; a missing or unreadable token stands before every change.</summary>
        internal static ProductChangeTrackingAnchorSet FromToken(string token)
        {
            long ticks;
            return new ProductChangeTrackingAnchorSet { Anchor = long.TryParse(token, out ticks) && ticks > 0 ? new DateTimeOffset(ticks, TimeSpan.Zero) : DateTimeOffset.MinValue };
        }
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.QueryFilters
{
    /// <summary>Runtime query filter namespace; the catalog extract imports it without using a type.</summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Microsoft.Dynamics.Commerce.Runtime.DataModel
{
    /// <summary>The configuration of a channel.</summary>
    public class ChannelConfiguration
    {
        public string Currency { get; set; }

        public string CurrencySymbol { get; set; }

        public string GiftCardItemId { get; set; }

        public string EmailDeliveryModeCode { get; set; }

        public string PickupDeliveryModeCode { get; set; }

        public string BingMapsApiKey { get; set; }

        public string ChannelCountryRegionISOCode { get; set; }

        public string CompanyCurrency { get; set; }

        public string CountryRegionId { get; set; }

        public string DefaultLanguageId { get; set; }

        public string TimeZoneInfoId { get; set; }

        /// <summary>The SDK hands its callers its own model of the configuration, a copy of the shared members.</summary>
        public static implicit operator Retail.Ecommerce.Sdk.Core.Models.ChannelConfiguration(ChannelConfiguration configuration)
        {
            return CommerceRuntime.Copy<Retail.Ecommerce.Sdk.Core.Models.ChannelConfiguration>(configuration);
        }
    }

    public class Channel
    {
        public long RecordId { get; set; }

        public long CategoryHierarchyId { get; set; }

        public string DefaultCustomerAccount { get; set; }

        public List<ChannelLanguage> ChannelLanguages { get; set; } = new List<ChannelLanguage>();
    }

    public class ChannelLanguage
    {
        public string LanguageId { get; set; }
    }

    public enum OnlineChannelPublishStatusType
    {
        Draft,
        InProgress,
        Published,
        Failed
    }

    public class OnlineChannel : Channel
    {
        public string OnlineChannelName { get; set; }

        public OnlineChannelPublishStatusType PublishStatus { get; set; }

        public string PublishStatusMessage { get; set; }

        public List<ChannelProperty> ChannelProperties { get; set; } = new List<ChannelProperty>();
    }

    public class ChannelProperty
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class ProductCatalog
    {
        public long RecordId { get; set; }

        public string Name { get; set; }

        public string Language { get; set; }

        public DateTimeOffset ModifiedOn { get; set; }

        public DateTimeOffset ValidFrom { get; set; }

        public DateTimeOffset ValidTo { get; set; }
    }

    public class Category
    {
        public long RecordId { get; set; }

        public string Name { get; set; }

        /// <summary>The parent category's record id; 0 for a top category.</summary>
        public long ParentCategory { get; set; }

        public RichMediaLocations Image { get; set; }

        public List<TextValueTranslation> NameTranslations { get; set; } = new List<TextValueTranslation>();
    }

    public class TextValueTranslation
    {
        public string Language { get; set; }

        public string Text { get; set; }
    }

    public enum AttributeDataType
    {
        Text,
        Decimal,
        Integer,
        TrueFalse
    }

    public class AttributeBase
    {
        public string Name { get; set; }

        public AttributeDataType DataType { get; set; }

        public List<TextValueTranslation> NameTranslations { get; set; } = new List<TextValueTranslation>();
    }

    public class AttributeProduct : AttributeBase
    {
    }

    public enum ProductPropertyType
    {
        String,
        TranslatableLongString,
        Image
    }

    public class ProductProperty
    {
        public string ValueString { get; set; }

        public ProductPropertyType PropertyType { get; set; }

        /// <summary>The typed value: for an image, its media locations (the URLs that ValueString lists, separated by '|').</summary>
        [JsonIgnore]
        public object Value
        {
            get
            {
                return this.PropertyType != ProductPropertyType.Image ? (object)this.ValueString : new RichMediaLocations
                {
                    Items = this.ValueString.Split('|').Select(url => new RichMediaLocation { Url = url }).ToArray()
                };
            }
        }
    }

    public enum ChangeAction
    {
        Insert,
        Update,
        Delete
    }

    public class ChangeTrackingInformation
    {
        public DateTimeOffset ModifiedDateTime { get; set; }

        public ChangeAction ChangeAction { get; set; }
    }

    public class ProductVariant
    {
        public long DistinctProductVariantId { get; set; }

        public decimal BasePrice { get; set; }

        public Dictionary<string, ProductPropertyDictionary> IndexedProperties { get; set; } = new Dictionary<string, ProductPropertyDictionary>();
    }

    public class ProductCompositionInformation
    {
        public KitDefinition KitDefinition { get; set; }
    }

    public class KitDefinition
    {
        public List<KitLineDefinition> KitLineDefinitions { get; set; } = new List<KitLineDefinition>();
    }

    /// <summary>A kit component and the products that may take its place.</summary>
    public class KitLineDefinition
    {
        public long ComponentProductId { get; set; }

        public List<long> SubstituteProductIds { get; set; } = new List<long>();
    }

    public class RelatedProduct
    {
        public string RelationName { get; set; }

        public long RelatedProductRecordId { get; set; }
    }

    public class LinkedProduct
    {
        public long LinkedProductRecordId { get; set; }
    }
}
