/*
 * Runs as a package-install post step that first hands off to an optional external post-deploy
 * action loaded by type name, then installs localized content into the core database. Run stores
 * the task output so that OutputMessage can report progress. It then calls the external step and
 * the localization step, in that order. The localization step reads every file in
 * Temp/<LocalizationFolder> under the site root. For each file it imports the content through the
 * LocalizationInstaller and registers a language named after the file.
 */
namespace Sitecore.Commerce.Connect.CommerceServer.PublishingExtensions
{
  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using Sitecore.Commerce.Install.Localization;
  using Sitecore.Configuration;
  using Sitecore.Data;
  using Sitecore.Diagnostics;
  using Sitecore.Install.Framework;
  using Sitecore.Reflection;

  public class PublishingExtensionsInstallPostStep : IPostStep
  {
    /// <summary>
    /// Assembly-qualified type name, resolved at run time through ReflectionUtil, so the install
    /// does not need a compile-time reference to that assembly.
    /// </summary>
    private const string TdsAction = "HedgehogDevelopment.SitecoreProject.PackageInstallPostProcessor.DoPostDeployActions,HedgehogDevelopment.SitecoreProject.PackageInstallPostProcessor.dll";
    private const string TempFolderName = "Temp";
    private const string DefaultLocalizationFolder = "CommerceServerPublishingExtensions";

    private LocalizationInstaller _localizationInstaller;
    private string _siteRoot;
    private ITaskOutput _output;

    /// <summary>
    /// Databases that receive each localization file; currently only core.
    /// </summary>
    private readonly string[] _databaseNames = new[] { "core" };

    public PublishingExtensionsInstallPostStep()
    {
      this.LocalizationFolder = DefaultLocalizationFolder;
    }

    /// <summary>
    /// Lets a caller read localization files from a folder other than the default under Temp; the
    /// value is not checked.
    /// </summary>
    public PublishingExtensionsInstallPostStep(string defaultLocalizationFolder)
    {
      this.LocalizationFolder = defaultLocalizationFolder;
    }

    /// <summary>
    /// Built lazily for the core database on first read; the setter allows another installer to be
    /// supplied before Run.
    /// </summary>
    public virtual LocalizationInstaller Installer
    {
      get
      {
        if (this._localizationInstaller == null)
        {
          var languageWrapper = new LanguageManagerWrapper(Factory.GetDatabase("core"));
          var jobWrapper = new JobManagerWrapper();
          this._localizationInstaller = new LocalizationInstaller(languageWrapper, jobWrapper);
        }

        return this._localizationInstaller;
      }

      set
      {
        this._localizationInstaller = value;
      }
    }

    public string LocalizationFolder { get; private set; }

    public virtual string SiteRoot
    {
      get
      {
        // Falls back to the application's base directory through the setter, so later reads reuse
        // the cached value.
        return this._siteRoot ?? (this.SiteRoot = AppDomain.CurrentDomain.BaseDirectory);
      }

      set
      {
        Assert.ArgumentNotNull(value, "value");
        this._siteRoot = value;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sitecore", Justification = "Spelling is correct.")]
    public string GetSitecoreTempPath()
    {
      return Path.Combine(this.SiteRoot, TempFolderName);
    }

    /// <summary>
    /// The output is stored before the steps run because OutputMessage does nothing while it is
    /// null.
    /// </summary>
    public void Run(ITaskOutput output, NameValueCollection metadata)
    {
      this._output = output;

      Log.Info("Commerce Publishing Extensions Post step called.", this);

      this.RunTdsPostStep(output, metadata);
      this.RunLocalizationStep(output, metadata);

      var msg = "Publishing extensions localization poststep complete.";
      this.OutputMessage(msg);
    }

    public void OutputMessage(string message)
    {
      // Before Run is called there is no output, so messages are dropped.
      if (this._output == null)
      {
        return;
      }

      var dateOutput = System.DateTime.Now.ToShortDateString();
      var timeOutput = System.DateTime.Now.ToShortTimeString();
      // Example result: "3/1/2024-2:05 PM: message", formatted with the current culture's short
      // date and time.
      var messageToOutput = $"{dateOutput}-{timeOutput}: {message}";

      this._output.Alert(messageToOutput);
    }

    private void RunTdsPostStep(ITaskOutput output, NameValueCollection metadata)
    {
      object action = null;

      try
      {
        action = ReflectionUtil.CreateObject(TdsAction);
      }
      catch (Exception ex)
      {
        // A failed load only ends this step; Run still goes on to install the localization.
        Log.Error(string.Format(CultureInfo.InvariantCulture, "failed to create type '{0}'.", TdsAction), ex, this);
        return;
      }

      if (action != null)
      {
        // A type implementing IPostStep gets the same output and metadata; any other type has a
        // parameterless RunPostStep method invoked by name.
        if (action is IPostStep)
        {
          (action as IPostStep).Run(output, metadata);
        }
        else
        {
          ReflectionUtil.CallMethod(action, "RunPostStep");
        }
      }
    }

    private void RunLocalizationStep(ITaskOutput output, NameValueCollection metadata)
    {
      Assert.ArgumentNotNull(output, "output");
      Assert.ArgumentNotNull(metadata, "metadata");

      var msg = string.Format(CultureInfo.InvariantCulture, "Installing localized content for: {0}.", this.LocalizationFolder);
      OutputMessage(msg);

      var filePaths = this.GetFilesPaths();

      foreach (var filePath in filePaths)
      {
        foreach (var databaseName in this._databaseNames)
        {
          // Content is imported before the language is registered, repeated for each file and
          // database pair.
          this.Installer.Install(databaseName, filePath);
          this.InstallLanguage(databaseName, filePath);
        }
      }
    }

    private void InstallLanguage(string databaseName, string path)
    {
      var database = Factory.GetDatabase(databaseName);
      // The file name becomes the language name, so "de-DE.xml" installs language "de-DE".
      var languageName = Path.GetFileNameWithoutExtension(path);
      var installed = LanguageInstaller.InstallLanguage(database, languageName);

      // A failed language install is logged and the loop carries on with the remaining files.
      if (!installed)
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Failed to install language '{0}'.", languageName), this);
      }
    }

    private IEnumerable<string> GetFilesPaths()
    {
      var path = Path.Combine(this.GetSitecoreTempPath(), this.LocalizationFolder);

      if (!Directory.Exists(path))
      {
        Log.Error(string.Format(CultureInfo.InvariantCulture, "Cannot install the language files. The path '{0}' was not found.", path), this);
        // An empty result means the localization step installs nothing, yet Run still reports
        // completion.
        return Enumerable.Empty<string>();
      }

      var folder = new DirectoryInfo(path);

      // Lists only the folder's top-level files, with no filter on extension.
      var items = folder.EnumerateFiles().ToList().Select((FileInfo file) => file.FullName).ToList();

      return items;
    }
  }
}
