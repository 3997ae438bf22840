// Stand-in for the host platform's request context: the current site (from <sites>), databases, language and user.
using System;
using System.Linq;
using System.Web;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Security.Accounts;
using Sitecore.Sites;

namespace Sitecore
{
    /// <summary>
    /// Defaults come from the site named by the setting DefaultSite ("website"), or in a web request from the site
    /// whose virtualFolder starts the request path; each value can be set, for the request when in one.
    /// </summary>
    public static class Context
    {
        private static readonly System.Collections.Hashtable ProcessValues = new System.Collections.Hashtable();

        public static SiteContext Site
        {
            // The site is found by path alone, from virtualFolder; Sitecore's site resolution also
            // matches each site's host name and port attributes.
            get { return (SiteContext)(Get("Site") ?? Set("Site", HttpContext.Current == null ? SiteContext.GetSite(Settings.GetSetting("DefaultSite", "website")) : SiteContext.GetSiteByPath(HttpContext.Current.Request.Path))); }
            set { Set("Site", value); }
        }

        public static Database Database
        {
            get { return (Database)Get("Database") ?? (Site == null ? null : Database.GetDatabase(Site.DatabaseName)); }
            set { Set("Database", value); }
        }

        public static Database ContentDatabase
        {
            get { return (Database)Get("ContentDatabase") ?? Database.GetDatabase(Site == null ? "master" : Site.ContentDatabaseName); }
            set { Set("ContentDatabase", value); }
        }

        public static Language Language
        {
            // Only the site's language attribute gives the default here; Sitecore's language
            // resolution also reads sc_lang from the query string and the language cookie.
            get { return (Language)Get("Language") ?? Language.Parse(Site == null ? "en" : Site.Language); }
            set { Set("Language", value); }
        }

        public static User User
        {
            // Unless set, this is always extranet\Anonymous; Sitecore gives the signed-in user, or
            // else the anonymous user of the context site's domain.
            get { return (User)Get("User") ?? User.FromName(@"extranet\Anonymous", false); }
            set { Set("User", value); }
        }

        private static System.Collections.IDictionary Values
        {
            get { return HttpContext.Current == null ? (System.Collections.IDictionary)ProcessValues : HttpContext.Current.Items; }
        }

        private static object Get(string name)
        {
            return Values["Sitecore.Context." + name];
        }

        private static object Set(string name, object value)
        {
            Values["Sitecore.Context." + name] = value;
            return value;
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

        /// <summary>
        /// The site whose virtualFolder is the longest start of the path; the default site otherwise.
        /// </summary>
        public static SiteContext GetSiteByPath(string path)
        {
            var node = ConfigReader.Root.SelectNodes("sites/site").OfType<XmlElement>()
                .Where(s => s.HasAttribute("virtualFolder") && IsUnder(path, s.GetAttribute("virtualFolder")))
                .OrderByDescending(s => s.GetAttribute("virtualFolder").Length).FirstOrDefault();
            return node == null ? GetSite(Settings.GetSetting("DefaultSite", "website")) : new SiteContext(node);
        }

        private static bool IsUnder(string path, string folder)
        {
            folder = folder.TrimEnd('/');
            return folder.Length == 0 || string.Equals(path, folder, StringComparison.OrdinalIgnoreCase) || path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
        }

        private string Attribute(string name, string defaultValue)
        {
            return this.node.HasAttribute(name) ? this.node.GetAttribute(name) : defaultValue;
        }
    }
}
