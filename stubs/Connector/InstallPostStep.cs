// Stand-in for the catalog-server connector's package post-step: installs the localization files of
// <site root>/Temp/<folder> into the core database.
using System;
using System.Collections.Specialized;
using System.IO;
using Sitecore.Commerce.Install.Localization;
using Sitecore.Configuration;
using Sitecore.Diagnostics;
using Sitecore.Install.Framework;

namespace Sitecore.Commerce.Connect.CommerceServer
{
    public class InstallPostStep : IPostStep
    {
        private readonly string localizationFolder;

        /// <param name="localizationFolder">The folder under the site's Temp folder that holds the files.</param>
        public InstallPostStep(string localizationFolder)
        {
            this.localizationFolder = localizationFolder;
        }

        /// <summary>
        /// Imports every file of the folder into core and adds the language it is named after; a missing folder is
        /// logged and installs nothing.
        /// </summary>
        public void Run(ITaskOutput output, NameValueCollection metadata)
        {
            Assert.ArgumentNotNull(output, "output");
            var path = Path.Combine(ConfigReader.RootFolder, "Temp", this.localizationFolder);
            output.Alert(DateTime.Now + ": Installing localized content for: " + this.localizationFolder + ".");
            if (!Directory.Exists(path))
            {
                Log.Error("Cannot install the language files. The path '" + path + "' was not found.", this);
                return;
            }

            var core = Factory.GetDatabase("core");
            var installer = new LocalizationInstaller(new LanguageManagerWrapper(core), new JobManagerWrapper());
            foreach (var file in Directory.GetFiles(path))
            {
                installer.Install("core", file);
                if (!LanguageInstaller.InstallLanguage(core, Path.GetFileNameWithoutExtension(file)))
                    Log.Error("Failed to install language '" + Path.GetFileNameWithoutExtension(file) + "'.", this);
            }

            output.Alert(DateTime.Now + ": Localization post-step complete.");
        }
    }
}
