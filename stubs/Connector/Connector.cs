// Stand-in for the catalog-server connector's root types: its type loader (types named in config), language and
// culture names, well-known template, item and field ids, and its settings.
using System;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;

namespace Sitecore.Commerce.Connect.CommerceServer
{
    /// <summary>
    /// A commerce item the context asks for is not there.
    /// </summary>
    public class CommerceContextItemNotFoundException : Exception
    {
        public CommerceContextItemNotFoundException(string message) : base(message)
        {
        }
    }

    public static class CommerceTypeLoader
    {
        /// <summary>
        /// An instance of the class configured for the type under
        /// &lt;commerceServer&gt;&lt;types&gt;&lt;type name="&lt;interface name&gt;" type="Type, Assembly" /&gt;.
        /// </summary>
        public static T CreateInstance<T>()
        {
            var node = ConfigReader.Root.SelectSingleNode("commerceServer/types/type[@name='" + typeof(T).Name + "']") as XmlElement;
            if (node == null)
                throw new InvalidOperationException("No type is configured for " + typeof(T).Name);
            return (T)Factory.CreateObject(node, true);
        }
    }

    /// <summary>
    /// The catalog server names the host's default language "en" by its culture, "en-US"; other languages carry the
    /// same name on both sides.
    /// </summary>
    public static class CommerceUtility
    {
        private const string DefaultLanguage = "en";

        private const string DefaultCulture = "en-US";

        public static string ConvertCultureToLanguage(string culture)
        {
            return string.Equals(culture, DefaultCulture, StringComparison.OrdinalIgnoreCase) ? DefaultLanguage : culture;
        }

        public static string ConvertLanguageToCulture(string language)
        {
            return string.Equals(language, DefaultLanguage, StringComparison.OrdinalIgnoreCase) ? DefaultCulture : language;
        }

        /// <summary>
        /// The host stand-in keeps no item caches: every read sees the stored item.
        /// </summary>
        public static void RemoveItemFromSitecoreCaches(ID itemId, string databaseName)
        {
        }
    }

    public static class CommerceConstants
    {
        public enum SortDirection
        {
            Ascending,
            Descending,
        }

        public static class KnownTemplateIds
        {
            public static readonly ID CommerceCatalogTemplate = new ID("{19988B71-6F3D-43EB-8253-E6D451878922}");

            public static readonly ID CommerceVirtualCatalogTemplate = new ID("{C6E2D219-E6F1-448D-9759-51FB60230AEE}");

            public static readonly ID CommerceCategoryTemplate = new ID("{459B14EF-CCEC-4DDF-A819-738FD709472A}");

            public static readonly ID CommerceDynamicCategoryTemplate = new ID("{4C6836B6-F422-4EE2-8DC0-9CBB3B2127EF}");

            public static readonly ID CommerceProductTemplate = new ID("{69438D42-21CA-45C5-B7A7-550DE09E96BF}");

            public static readonly ID CommerceProductVariantTemplate = new ID("{9E83F7FC-59FE-4B46-B151-F631F7F2FD54}");

            public static readonly ID CommerceStaticCatalogSetTemplate = new ID("{D275B180-E389-4888-B808-9F9BDF9E694D}");

            public static readonly ID CommerceDynamicCatalogSetTemplate = new ID("{E0302438-9691-491D-B19F-CD2B888E9353}");
        }

        public static class KnownItemIds
        {
            /// <summary>
            /// The catalogs root of the master database.
            /// </summary>
            public static readonly ID CatalogsItem = new ID("{08BFB57F-DAC9-4B11-90C5-5D19647899EF}");

            /// <summary>
            /// The field of a field definition item that marks a required catalog property ("1").
            /// </summary>
            public static readonly ID IsRequiredField = new ID("{1EBEC760-102B-4A21-9CC8-FF06C5C241A0}");
        }

        public static class KnownFieldIds
        {
            public static readonly ID RelationshipList = new ID("{1E866413-9796-4231-A6CA-14A36E950134}");
        }
    }

    public class CommerceConnectorContext
    {
        private static readonly CommerceConnectorContext Instance = new CommerceConnectorContext();

        public static CommerceConnectorContext Current
        {
            get { return Instance; }
        }

        /// <summary>
        /// Setting CatalogsManagedByExternalCommerceSystem: when true, fields marked "Managed By External Commerce
        /// System" are read-only here.
        /// </summary>
        public bool CatalogsManagedByExternalCommerceSystem
        {
            get { return Settings.GetSetting("CatalogsManagedByExternalCommerceSystem", "false") == "true"; }
        }
    }
}
