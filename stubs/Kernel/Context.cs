// Stand-in for the host platform's request context: the current site (from <sites>), databases, language and user.
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Security.Accounts;
using Sitecore.Sites;

namespace Sitecore
{
    /// <summary>
    /// Defaults come from the site named by the setting DefaultSite ("website"); each value can be set.
    /// </summary>
    public static class Context
    {
        private static SiteContext site;
        private static Database database;
        private static Database contentDatabase;
        private static Language language;
        private static User user;

        public static SiteContext Site
        {
            get { return site ?? (site = SiteContext.GetSite(Settings.GetSetting("DefaultSite", "website"))); }
            set { site = value; }
        }

        public static Database Database
        {
            get { return database ?? (Site == null ? null : Database.GetDatabase(Site.DatabaseName)); }
            set { database = value; }
        }

        public static Database ContentDatabase
        {
            get { return contentDatabase ?? Database.GetDatabase(Site == null ? "master" : Site.ContentDatabaseName); }
            set { contentDatabase = value; }
        }

        public static Language Language
        {
            get { return language ?? Language.Parse(Site == null ? "en" : Site.Language); }
            set { language = value; }
        }

        public static User User
        {
            get { return user ?? User.FromName(@"extranet\Anonymous", false); }
            set { user = value; }
        }
    }
}

namespace Sitecore.Sites
{
    public class SiteContext
    {
        private readonly XmlElement node;

        private SiteContext(XmlElement node)
        {
            this.node = node;
        }

        public string Name
        {
            get { return this.node.GetAttribute("name"); }
        }

        public string DatabaseName
        {
            get { return this.Attribute("database", "web"); }
        }

        public string ContentDatabaseName
        {
            get { return this.Attribute("content", "master"); }
        }

        public string Language
        {
            get { return this.Attribute("language", "en"); }
        }

        public string StartPath
        {
            get { return this.RootPath + this.StartItem; }
        }

        public string RootPath
        {
            get { return this.Attribute("rootPath", "/sitecore/content"); }
        }

        public string StartItem
        {
            get { return this.Attribute("startItem", string.Empty); }
        }

        /// <summary>
        /// The site's security domain, or null when it names none.
        /// </summary>
        public Sitecore.Security.Domains.Domain Domain
        {
            get { return this.node.HasAttribute("domain") ? new Sitecore.Security.Domains.Domain(this.node.GetAttribute("domain")) : null; }
        }

        public string this[string attribute]
        {
            get { return this.node.GetAttribute(attribute); }
        }

        /// <summary>
        /// The site configured under &lt;sites&gt; with that name, or null.
        /// </summary>
        public static SiteContext GetSite(string name)
        {
            var node = ConfigReader.Root.SelectSingleNode("sites/site[@name='" + name + "']") as XmlElement;
            return node == null ? null : new SiteContext(node);
        }

        private string Attribute(string name, string defaultValue)
        {
            return this.node.HasAttribute(name) ? this.node.GetAttribute(name) : defaultValue;
        }
    }
}
