// Stand-in for the commerce framework's localization installer: imports localization files into a database and adds
// their languages. A localization file is named after its language (e.g. de-DE.xml) and holds
// <localization><item id><field name>value</field></item></localization>, the item's texts in that language.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.Install.Localization
{
    /// <summary>
    /// The language manager, for one database.
    /// </summary>
    public class LanguageManagerWrapper
    {
        public LanguageManagerWrapper(Database database)
        {
            this.Database = database;
        }

        public Database Database { get; private set; }
    }

    /// <summary>
    /// The job manager; this stand-in runs each installation at once, in the caller's thread.
    /// </summary>
    public class JobManagerWrapper
    {
    }

    public class LocalizationInstaller
    {
        public LocalizationInstaller(LanguageManagerWrapper languageManager, JobManagerWrapper jobManager)
        {
            this.LanguageManager = languageManager;
            this.JobManager = jobManager;
        }

        public LanguageManagerWrapper LanguageManager { get; private set; }

        public JobManagerWrapper JobManager { get; private set; }

        /// <summary>
        /// Writes the file's field values into the versions of its language of the items it names; items that the
        /// database does not hold are left out.
        /// </summary>
        public void Install(string databaseName, string filePath)
        {
            var database = Database.GetDatabase(databaseName);
            var language = Language.Parse(Path.GetFileNameWithoutExtension(filePath));
            foreach (var element in XDocument.Load(filePath).Root.Elements("item"))
            {
                var item = database.GetItem(new ID((string)element.Attribute("id")), language);
                if (item == null)
                {
                    Log.Warn("Localization of a missing item left out: " + (string)element.Attribute("id"), this);
                    continue;
                }

                foreach (var field in element.Elements("field"))
                    item[(string)field.Attribute("name")] = field.Value;
            }

            Log.Info("Installed localization file " + filePath + " into " + databaseName, this);
        }
    }

    public static class LanguageInstaller
    {
        /// <summary>
        /// Adds the language to the database (an item under /sitecore/system/Languages) when missing; false when
        /// the name is no culture name.
        /// </summary>
        public static bool InstallLanguage(Database database, string languageName)
        {
            try
            {
                CultureInfo.GetCultureInfo(languageName);
            }
            catch (CultureNotFoundException)
            {
                return false;
            }

            var parent = database.GetRootItem().Data;
            foreach (var name in new[] { "system", "Languages", languageName })
                parent = parent.Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) ?? database.AddItem(parent, name, null, null);
            return true;
        }
    }
}
