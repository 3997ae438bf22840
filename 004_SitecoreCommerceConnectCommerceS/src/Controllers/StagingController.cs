namespace Sitecore.Commerce.Connect.CommerceServer.PublishingExtensions.Controllers
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Web.Mvc;
  using Sitecore.Commerce.Connect.CommerceServer.Staging.Pipelines;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Data.Managers;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Pipelines;
  using Sitecore.Speak.Components;
  using Sitecore.Speak.Components.Models;
  using Sitecore.Speak.Components.Models.Common.MessageBars;
  using Sitecore.StringExtensions;

  /// <summary>
  /// Defines the staging controller class.
  /// </summary>
  /// <seealso cref="System.Web.Mvc.Controller" />
  public class StagingController : Controller
  {
    /// <summary>
    /// The text format that should be displayed when an unexpected error occurs while starting a staging project.
    /// </summary>
    private const string StagingUnexpectedErrorStartingStagingProject = "Error:  An unexpected error was encountered while starting the Commerce Server staging project {0}: {1}.";

    /// <summary>
    /// Gets the message ids.
    /// </summary>
    /// <value>The message ids.</value>
    protected Dictionary<string, string> MessageIds => this._messageIds;

    /// <summary>
    /// Gets the name of the staging replication server.
    /// </summary>
    /// <value>
    /// The name of the staging replication server.
    /// </value>
    /// <remarks>
    /// A derived class can override this property to provide a specific value for remote Commerce Server staging projects.
    /// </remarks>
    protected virtual string StagingServer => string.Empty;

    /// <summary>
    /// Gets the staging messages.
    /// </summary>
    /// <returns>A <see cref="T:System.Web.Mvc.JsonResult" /> object describing the staging messages.</returns>
    [HttpGet]
    public JsonResult GetStagingMessages()
    {
      Database database = Database.GetDatabase("core");
      Dictionary<string, Message> dictionary = new Dictionary<string, Message>();

      foreach (KeyValuePair<string, string> messageId in this.MessageIds)
      {
        Item item = database.GetItem(new ID(messageId.Value), LanguageManager.GetLanguage(Context.User.Profile.ClientLanguage));

        if (item != null)
        {
          dictionary[messageId.Key] = this.ItemToMessage(item);
        }
      }

      var result = new { Messages = dictionary };
      return this.Json(result, JsonRequestBehavior.AllowGet);
    }

    /// <summary>
    /// Gets the idle staging projects.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Web.Mvc.JsonResult" /> object describing the idle staging projects.
    /// </returns>
    [HttpGet]
    public JsonResult GetIdleStagingProjects()
    {
      List<object> projects = new List<object>();
      bool success = true;

      if (Context.User.IsAdministrator || Context.User.IsInRole(@"sitecore\Commerce Staging"))
      {
        try
        {
          List<string> allProjects = this.GetAllStagingProjects();
          List<string> activeProjects = this.GetAllActiveStagingProjects();

          if ((allProjects != null) && (allProjects.Count > 0))
          {
            foreach (var project in allProjects)
            {
              if (!activeProjects.Contains(project, StringComparer.OrdinalIgnoreCase))
              {
                var status = this.GetProjectStatus(project);
                projects.Add(new { value = project, displayName = status });
              }
            }
          }
        }
        catch (UnauthorizedAccessException uaex)
        {
          var error = Translate.Text("Error:  Unable to connect to the Commerce Server Staging replication server.  Please make sure that the user identity of the application poool hosting the Sitecore site has COM launch and activation permissions on this server using the Component Services application.  See the sitecore log file for more information.");
          CommerceLog.Current.Error(error, this, uaex);
          success = false;
        }
        catch (COMException comEx)
        {
          var error = Translate.Text("Error:  An unexpected error was encountered while connecting to the Commerce Server staging system.  See the sitecore log file for more information.");
          CommerceLog.Current.Error(error, this, comEx);
          success = false;
        }
      }

      var result = new { Projects = projects, Success = success };
      return this.Json(result, JsonRequestBehavior.AllowGet);
    }

    /// <summary>
    /// Gets the running staging projects.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Web.Mvc.JsonResult" /> object describing the running staging projects.
    /// </returns>
    [HttpGet]
    public JsonResult GetRunningStagingProjects()
    {
      List<object> projects = new List<object>();
      bool success = true;

      if (Context.User.IsAdministrator || Context.User.IsInRole(@"sitecore\Commerce Staging"))
      {
        try
        {
          List<string> activeProjects = this.GetAllActiveStagingProjects();

          foreach (var project in activeProjects)
          {
            projects.Add(new { displayName = project });
          }
        }
        catch (UnauthorizedAccessException uaex)
        {
          var error = Translate.Text("Error:  Unable to connect to the Commerce Server Staging replication server.  Please make sure that the user identity of the application poool hosting the Sitecore site has COM launch and activation permissions on this server using the Component Services application.  See the sitecore log file for more information.");
          CommerceLog.Current.Error(error, this, uaex);
          success = false;
        }
        catch (COMException comEx)
        {
          var error = Translate.Text("Error:  An unexpected error was encountered while connecting to the Commerce Server staging system.  See the sitecore log file for more information.");
          CommerceLog.Current.Error(error, this, comEx);
          success = false;
        }
      }

      var result = new { Projects = projects, Success = success };
      return this.Json(result, JsonRequestBehavior.AllowGet);
    }

    /// <summary>
    /// Starts the staging projects.
    /// </summary>
    /// <param name="projects">The projects.</param>
    /// <returns>
    /// A <see cref="T:System.Web.Mvc.JsonResult" /> object that indicates whether the staging project start requests were successful.
    /// </returns>
    [HttpPost]
    public JsonResult StartStagingProjects(string[] projects)
    {
      bool success = true;

      Assert.ArgumentNotNull(projects, nameof(projects));

      if (!Context.User.IsAdministrator && !Context.User.IsInRole(@"sitecore\Commerce Staging"))
      {
        return this.Json(new { Success = false });
      }

      foreach (var project in projects)
      {
        try
        {
          StartCommerceStagingProjectArgs arg = new StartCommerceStagingProjectArgs();

          arg.InputParameters.ServerName = this.StagingServer;
          arg.InputParameters.ProjectName = project;

          CorePipeline.Run("StartCommerceStagingProject", arg);
        }
        catch (UnauthorizedAccessException uaex)
        {
          CommerceLog.Current.Error(string.Format(CultureInfo.InvariantCulture, StagingUnexpectedErrorStartingStagingProject, project, uaex.Message), this, uaex);
          success = false;
        }
        catch (COMException comEx)
        {
          CommerceLog.Current.Error(string.Format(CultureInfo.InvariantCulture, StagingUnexpectedErrorStartingStagingProject, project, comEx.Message), this, comEx);
          success = false;
        }
      }

      var result = new { Success = success };
      return this.Json(result);
    }

    /// <summary>
    /// Gets the staging projects that can be started, have been completed, or are in progress.
    /// </summary>
    /// <returns>A list of all the staging projects in this Commerce Server instance.</returns>
    protected virtual List<string> GetAllStagingProjects()
    {
      GetAllCommerceStagingProjectsArgs arg = new GetAllCommerceStagingProjectsArgs();

      arg.InputParameters.ServerName = this.StagingServer;

      CorePipeline.Run("GetAllCommerceStagingProjects", arg);

      return arg.OutputParameters.ProjectNames;
    }

    /// <summary>
    /// Gets the projects that are either suspended or running.
    /// </summary>
    /// <returns>A list of all the suspended or actively running staging projects in this Commerce Server instance.</returns>
    protected virtual List<string> GetAllActiveStagingProjects()
    {
      GetActiveCommerceStagingProjectsArgs arg = new GetActiveCommerceStagingProjectsArgs();

      arg.InputParameters.ServerName = this.StagingServer;

      CorePipeline.Run("GetActiveCommerceStagingProjects", arg);

      return arg.OutputParameters.ProjectNames;
    }

    /// <summary>
    /// Gets the status of the specified staging project.
    /// </summary>
    /// <param name="projectName">Name of the staging project.</param>
    /// <returns>A string that represents the status of the specified staging project.</returns>
    protected virtual string GetProjectStatus(string projectName)
    {
      Assert.ArgumentNotNullOrEmpty(projectName, nameof(projectName));
      GetCommerceStagingProjectLocalStatusArgs statusArg = new GetCommerceStagingProjectLocalStatusArgs();
      statusArg.InputParameters.ServerName = this.StagingServer;
      statusArg.InputParameters.ProjectName = projectName;
      CorePipeline.Run("GetCommerceStagingLocalProjectStatus", statusArg);
      return statusArg.OutputParameters.Status;
    }

    /// <summary>
    /// Holds ids to message items
    /// </summary>
    private readonly Dictionary<string, string> _messageIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
      { "StagingClose", StagingMessageIds.StagingClose.ToString() },
      { "StagingError", StagingMessageIds.StagingError.ToString() },
      { "StagingErrorIdleProjects", StagingMessageIds.StagingErrorIdleProjects.ToString() },
      { "StagingErrorRunningProjects", StagingMessageIds.StagingErrorRunningProjects.ToString() },
      { "StagingProjectsStarted", StagingMessageIds.StagingProjectsStarted.ToString() }
    };

    /// <summary>
    /// Converts a message Item to an instance of the Message model.
    /// </summary>
    /// <param name="item">The message Item.</param>
    /// <returns>An instance of the Message model.</returns>
    private Message ItemToMessage(Item item)
    {
      Assert.ArgumentNotNull(item, "item");

      return new Message
      {
        IsClosable = item[MessageFieldNames.IsClosable] == "1",
        IsTemporary = item[MessageFieldNames.IsTemporary] == "1",
        Text = item[MessageFieldNames.Text],
        Type = item[MessageFieldNames.Type]
      };
    }

#pragma warning disable SA1201 // Elements must appear in the correct order
    /// <summary>
    /// Contains IDs for message items
    /// </summary>
    private static class StagingMessageIds
#pragma warning restore SA1201 // Elements must appear in the correct order
    {
      /// <summary>
      /// Holds ID for close staging message
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "ID is an immutable reference type.")]
      public static readonly ID StagingClose = new ID("{8FF59AAE-1C4F-48EA-AA21-F4C25E72A03A}");

      /// <summary>
      /// Holds ID for staging error message
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "ID is an immutable reference type.")]
      public static readonly ID StagingError = new ID("{B7C3FF20-FAA0-4F3A-8F84-37267CB93E9E}");

      /// <summary>
      /// Holds ID for idle projects staging error message
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "ID is an immutable reference type.")]
      public static readonly ID StagingErrorIdleProjects = new ID("{30A5BBF6-B807-4CCC-BEF5-9F0FF947F224}");

      /// <summary>
      /// Holds ID for running projects staging error message
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "ID is an immutable reference type.")]
      public static readonly ID StagingErrorRunningProjects = new ID("{EC10394F-CDBB-4764-B28A-1750CF50C374}");

      /// <summary>
      /// Holds ID for staging projects started message
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes", Justification = "ID is an immutable reference type.")]
      public static readonly ID StagingProjectsStarted = new ID("{54BDB315-DE9B-43C6-AA32-08B2AD235837}");
    }

#pragma warning disable SA1201 // Elements must appear in the correct order
    /// <summary>
    /// Contains names of Message fields.
    /// </summary>
    private static class MessageFieldNames
#pragma warning restore SA1201 // Elements must appear in the correct order
    {
      /// <summary>
      /// Holds a text message field name
      /// </summary>
      public const string Text = "Text";

      /// <summary>
      /// Holds an actions message field name
      /// </summary>
      public const string Actions = "Actions";

      /// <summary>
      /// Holds a type message field name
      /// </summary>
      public const string Type = "Type";

      /// <summary>
      /// Holds a isClosable message field name
      /// </summary>
      public const string IsClosable = "IsClosable";

      /// <summary>
      /// Holds a isTemporary message field name
      /// </summary>
      public const string IsTemporary = "IsTemporary";
    }
  }
}
