/*
 * Runs the publishing extensions install post-step twice and checks what it does to the core
 * database and to its alerts. The first run imports a de-DE localization file written under the
 * application's Temp folder. The second run adds an AssemblyResolve handler that maps names
 * beginning with the post-deploy action's namespace to this test assembly. With that handler in
 * place, the post-step finds DoPostDeployActions here and increments its static counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using Sitecore.Commerce.Connect.CommerceServer.PublishingExtensions;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Install.Framework;
using Xunit;

namespace HedgehogDevelopment.SitecoreProject.PackageInstallPostProcessor
{
    /// <summary>
    /// The post-deploy action that the post-step looks for by name, when a test makes its assembly resolvable.
    /// </summary>
    public class DoPostDeployActions
    {
        /// <summary>
        /// Static, so the count lasts across runs in the process. The test expects 1 after both
        /// runs, which also shows that the first run, made without the resolve handler, did not
        /// call it.
        /// </summary>
        public static int Runs { get; private set; }

        public void RunPostStep()
        {
            Runs++;
        }
    }
}

namespace Tests.Staging
{
    public class RecordingOutput : ITaskOutput
    {
        public List<string> Alerts { get; } = new List<string>();

        public void Alert(string message)
        {
            this.Alerts.Add(message);
        }
    }

    public class PostStepTests
    {
        private static readonly ID StagingClose = new ID("{8FF59AAE-1C4F-48EA-AA21-F4C25E72A03A}");

        [Fact]
        public void PostStepInstallsEachLocalizationFileIntoCoreAndRunsTheDeployActionWhenFound()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "CommerceServerPublishingExtensions");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "de-DE.xml"), "<localization><item id=\"" + StagingClose + "\"><field name=\"Text\">Schließen</field></item></localization>");
            var output = new RecordingOutput();

            new PublishingExtensionsInstallPostStep().Run(output, new NameValueCollection());

            var core = Database.GetDatabase("core");
            Assert.Equal("Schließen", core.GetItem(StagingClose, Language.Parse("de-DE"))["Text"]);
            Assert.Equal("Close", core.GetItem(StagingClose, Language.Parse("en"))["Text"]);
            Assert.NotNull(core.GetItem("/sitecore/system/Languages/de-DE"));
            // Only the last alert is checked, so earlier alerts may say anything.
            Assert.EndsWith(": Publishing extensions localization poststep complete.", output.Alerts[output.Alerts.Count - 1]);

            ResolveEventHandler resolve = (sender, e) => e.Name.StartsWith("HedgehogDevelopment.") ? typeof(PostStepTests).Assembly : null;
            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            try
            {
                new PublishingExtensionsInstallPostStep().Run(output, new NameValueCollection());
            }
            finally
            {
                // Removed in finally so that later code in the process does not keep resolving
                // those names to this assembly.
                AppDomain.CurrentDomain.AssemblyResolve -= resolve;
            }

            Assert.Equal(1, HedgehogDevelopment.SitecoreProject.PackageInstallPostProcessor.DoPostDeployActions.Runs);
            // A null parameter collection is rejected with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new PublishingExtensionsInstallPostStep().Run(output, null));
        }
    }
}
