/*
 * Exposes JSON actions for catalog maintenance: refreshing site caches through a catalog
 * repository, running a rebuild-index command on each child of a fixed item, reading and starting
 * virtual catalog rebuilds through pipelines, and deleting catalogs. Catalog ids arrive as one
 * form value that GetRequestCatalogIds splits on '|'. The cache and index actions catch any
 * exception and return its message in place of the success text. The status and rebuild actions
 * skip ids that don't parse as GUIDs, and deletion records each failure and goes on with the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Commerce.Connect.CommerceServer.Catalog.Pipelines;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Pipelines;
using Sitecore.Shell.Framework.Commands;
using Sitecore.Web;

namespace Sitecore.Commerce.UX.Merchandising.Controllers
{
  /// <summary>
  /// CommerceCatalogActionController
  /// </summary>
  /// <seealso cref="System.Web.Mvc.Controller" />
  public class CommerceCatalogActionController : BaseController
  {
    private const string CatalogsId = "{08BFB57F-DAC9-4B11-90C5-5D19647899EF}";
    private const string RebuildIndexCommand = "commerce:rebuildfulltextindex";
    /// <summary>
    /// A new repository is created on each call. The client tells success from failure only by the
    /// message text, since the JSON shape is the same in both cases.
    /// </summary>
    public JsonResult RefreshSiteCaches()
    {
      string responseMessage = string.Empty;

      try
      {
        var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
        catalogRepository.RefreshSiteCache();

        responseMessage = Translate.Text("Site caches have been refreshed");
      }
      catch (Exception ex)
      {
        responseMessage = ex.Message;
      }

      return this.Json(new
      {
        responseMessage = responseMessage
      });

    }

    public JsonResult UpdateServerIndex()
    {
      string responseMessage = string.Empty;

      try
      {
        // The command is looked up once and then run against every child catalog.
        var indexCommand = CommandManager.GetCommand(RebuildIndexCommand);

        var catalogsParentItem = Context.ContentDatabase.GetItem(ID.Parse(CatalogsId));
        // An exception on any child ends the loop. Children already processed stay reindexed, and
        // the exception message is returned in place of the completion text.
        foreach (Item catalog in catalogsParentItem.Children)
        {
          var commandContext = new CommandContext(catalog);

          indexCommand.Execute(commandContext);
        }

        responseMessage = Translate.Text("Commerce Server Full Text Index refresh is complete.");
      }
      catch (Exception ex)
      {
        responseMessage = ex.Message;
      }

      return this.Json(new
      {
        responseMessage = responseMessage
      });

    }

    /// <summary>
    /// Returns one entry per id that parses as a GUID, so malformed ids are dropped and the array
    /// can be shorter than the input. For example, "abc|{guid}" yields a single entry.
    /// </summary>
    public JsonResult GetVirtualCatalogStatus()
    {
      var catalogAjaxStatuses = new ArrayList();
      List<string> virtualCatalogIds = this.GetRequestCatalogIds("virtualCatalogs");

      foreach (string virtualCatalogId in virtualCatalogIds)
      {
        Guid virtualCatalogGuid;

        if (Guid.TryParse(virtualCatalogId, out virtualCatalogGuid))
        {
          var statusArgs = new GetVirtualCatalogRebuildStatusArgs();
          statusArgs.InputParameters.ItemId = new ID(virtualCatalogId);

          // The pipeline fills statusArgs.OutputParameters.RebuildStatus, which is read straight
          // after.
          CorePipeline.Run("getCommerceCatalogStatus", statusArgs);

          catalogAjaxStatuses.Add(new
          {
            VirtualCatalogId = virtualCatalogId,
            RebuildStatus = statusArgs.OutputParameters.RebuildStatus
          });
        }
      }

      return this.Json(catalogAjaxStatuses.ToArray());
    }

    /// <summary>
    /// Exceptions from GetItem or the pipeline are not caught here.
    /// </summary>
    public JsonResult RebuildVirtualCatalogs()
    {
      List<string> catalogIds = this.GetRequestCatalogIds("virtualCatalogs");
      int rebuildCount = 0;

      foreach (string catalogId in catalogIds)
      {
        Guid virtualCatalogGuid;

        if (Guid.TryParse(catalogId, out virtualCatalogGuid))
        {
          var args = new RebuildVirtualCatalogArgs();
          args.InputParameters.ItemId = new ID(catalogId);
          args.InputParameters.Item = Context.ContentDatabase.GetItem(ID.Parse(catalogId));

          CorePipeline.Run("RebuildVirtualCatalog", args);

          // Counts ids that parsed, not rebuilds that succeeded. The pipeline runs even when
          // GetItem returns null, so "x|{g1}|{g2}" reports "Rebuilding 2 Custom Catalog(s)."
          rebuildCount++;
        }
      }

      var responseMessage = Translate.Text("Rebuilding {0} Custom Catalog(s).", rebuildCount);

      return this.Json(new
      {
        responseMessage = responseMessage
      });
    }

    /// <summary>
    /// Each catalog is deleted on its own, so a failure adds an entry naming that catalog and the
    /// remaining deletions go on.
    /// </summary>
    public JsonResult DeleteCatalogs()
    {
      List<string> catalogIds = this.GetRequestCatalogIds("catalogsToDelete");
      var failedCatalogDeletions = new List<string>();

      Database contentDB = Context.ContentDatabase;
      foreach (string catalogId in catalogIds)
      {
        // The name starts as the raw id, so a failure before the item is found is reported by id,
        // and a later one by display name.
        string catalogName = catalogId;

        try
        {
          // ID.Parse throws on a malformed id, which the catch below records under that id.
          Item catalogItem = contentDB.GetItem(ID.Parse(catalogId));

          // An id with no matching item is skipped and adds no failure entry.
          if (catalogItem != null)
          {
            catalogName = catalogItem.DisplayName;
            Connect.CommerceServer.Extensions.CatalogExtensions.DeleteAsCatalogItem(catalogItem);
          }
        }
        catch (Exception ex)
        {
          // The exception message is appended right after the translated text, with no separator.
          failedCatalogDeletions.Add(Translate.Text("Delete of {0} catalog failed.", catalogName) + ex.Message);
        }
      }

      // An empty list means every id was either deleted or not found.
      return this.Json(new { failedCatalogDeletions = failedCatalogDeletions });
    }

    /// <summary>
    /// Gets the request catalog ids.
    /// </summary>
    /// <param name="catalogType">Type of the catalog.</param>
    private List<string> GetRequestCatalogIds(string catalogType)
    {
      string uri = WebUtil.GetFormValue(catalogType);

      // Empty segments are kept, so "a||b" yields three ids including "", and a trailing '|' adds
      // an empty last id.
      List<string> ids = string.IsNullOrWhiteSpace(uri) ? new List<string>() : new List<string>(uri.Split('|'));

      return ids;
    }
  }
}
