/*
 * Handles merchandising product requests posted from the editing UI and answers with JSON or plain
 * text. Create validates the base create fields and the display name before it builds an item.
 * Update compares the item's __Updated stamp with the form to catch concurrent edits, then maps
 * and validates the form and saves inventory and catalog relationships, in that order. ResetField
 * runs the virtual catalog revert pipeline, and GetInventoryDetailsForProduct flattens stock data
 * into one JSON object. Failures come back as UpdateActionResult objects that carry a status
 * string and ValidationError entries.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Web.Mvc;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog.Pipelines;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Data.Managers;
  using Sitecore.Globalization;
  using Sitecore.Pipelines;
  using Sitecore.Security.Accounts;
  using Sitecore.Text;
  using Sitecore.Web;
  using CommerceServer.Core.Catalog;

  public class CommerceProductController : BusinessController
  {
    [HttpPost]
    public ActionResult Create(FormCollection collection)
    {
      string itemId;
      ID templateId;

      ID parentItemId;
      // A non-null result already holds errors from the base fields. Display-name errors are
      // appended to it, or to a new failed result when it is null, so the client gets every
      // problem at once.
      UpdateActionResult result = this.ExtractBaseCreateFields(out itemId, out templateId, out parentItemId);

      var displayName = collection["__Display name"];
      // A name that is only whitespace counts as missing. A name of 129 characters fails the
      // length check below, while 128 passes.
      if (string.IsNullOrWhiteSpace(displayName))
      {
        if (result == null)
        {
          result = new UpdateActionResult { Status = "failed" };
        }

        result.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name is a required field.") });
      }
      else if (displayName.Length > 128)
      {
        if (result == null)
        {
          result = new UpdateActionResult { Status = "failed" };
        }

        result.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.") });
      }

      // Any collected error stops creation, so the item is built only when the base fields and the
      // display name both pass.
      if (result != null)
      {
        return this.Json(result);
      }
      
      return this.CreateItem(collection, itemId, templateId, parentItemId);
    }

    [HttpPost]
    public override JsonResult Update(FormCollection collection)
    {
      // The client sends back the __Updated value it last saw, for example the one after the pipe
      // in an earlier 'success|' status.
      string lastModifiedOuter = collection["lastModified"];
      Item outer = this.LoadItemBasedOnFormCollection(collection);

      bool overrideChanges;
      // A missing or unparseable flag means no override, so a stale edit is rejected.
      if (!bool.TryParse(collection["overrideChanges"], out overrideChanges))
      {
        overrideChanges = false;
      }

      // If another save changed __Updated after the form was loaded, the client gets 'priorUpdate'
      // instead of an overwrite, unless it asked to override.
      if (outer.Fields["__Updated"].ToString() != lastModifiedOuter && !overrideChanges)
      {
        return this.Json(new UpdateActionResult { Status = "priorUpdate" });
      }

      // Form values are written inside an edit, so the validation below checks the new values
      // before anything is committed.
      outer.Editing.BeginEdit();
      this.MapFormCollectionToSitecoreItem(outer, collection);

      var hasInventoryProperties = InventoryHelper.ContainsInventoryProperties(collection);            
      var errors = ValidationHelper.ValidateItem(outer);

      var displayItemValidation = this.ValidateDisplayName(outer, "__Display-name");
      if (displayItemValidation != null)
      {
        errors.Add(displayItemValidation);
      }

      // SKU checks run only when the form posted inventory properties.
      if (hasInventoryProperties)
      {
        errors.AddRange(ValidationHelper.ValidateInventorySku(collection));
      }

      if (errors.Count == 0)
      {
        // The item is committed before the inventory and relationship changes, so a failure in
        // those later steps leaves these field values saved.
        outer.Editing.EndEdit();
        // The item is reloaded after EndEdit so that the returned __Updated stamp reflects this
        // save.
        Item inner = this.LoadItemBasedOnFormCollection(collection);
        if (hasInventoryProperties)
        {
          var invMessage = InventoryHelper.UpdateSku(collection);
          if (invMessage.Errors.Any())
          {
            invMessage.Status = "failed";
            return this.Json(invMessage);
          }
        }

        var messages = new List<string>();
        // messages collects only texts from a failed delete. When it stays empty, a generic
        // relationship error is reported instead.
        if (!this.UpdateProductRelationships(collection, inner, messages))
        {
          var relationshipErrors = new List<ValidationError>();
          if (messages.Count > 0)
          {
            messages.ForEach(s => relationshipErrors.Add(new ValidationError { ErrorMessage = s }));
          }
          else
          {
            relationshipErrors.Add(new ValidationError { ControlId = "relationships", ErrorMessage = Translate.Text("An error occurred while saving relationship changes for this item.") });
          }

          var relationshipResult = new UpdateActionResult();
          relationshipResult.Status = "failed";
          relationshipResult.Errors.AddRange(relationshipErrors);
          return this.Json(relationshipResult);
        }
        else
        {
          // The new __Updated value follows the pipe, so the client can send it as lastModified on
          // its next save.
          return this.Json(new UpdateActionResult { Status = "success|" + inner.Fields["__Updated"] });
        }
      }

      UpdateActionResult actionResult = new UpdateActionResult { Status = "failed" };
      actionResult.Errors.AddRange(errors);
      return this.Json(actionResult);
    }

    [HttpPost]
    public ActionResult ResetField(string id, string fieldName)
    {
      RevertVirtualCatalogPropertyOverrideArgs args = new RevertVirtualCatalogPropertyOverrideArgs();
      args.InputParameters.ItemId = new ID(id);
      // With no field name, the pipeline gets no property list, and a successful run answers
      // 'true'.
      if (!string.IsNullOrEmpty(fieldName))
      {
        args.InputParameters.PropertiesToRevert = new[] { fieldName };
      }

      args.InputParameters.RevertProductFamilyVariants = true;

      CorePipeline.Run("RevertVirtualCatalogPropertyOverride", args);
      if (args.OutputParameters.Success)
      {
        if (string.IsNullOrEmpty(fieldName))
        {
          return this.Content("true");
        }
        else if (fieldName.Equals("cy_list_price", StringComparison.Ordinal))
        {
          // For the list price, the reverted value is read back from ListPrice so the UI can show
          // it. Any other field name, or a failed run, answers 'false'.
          var item = Context.ContentDatabase.GetItem(id);
          if (item != null)
          {
            string listPrice = item.Fields["ListPrice"].Value;
            return this.Content(listPrice);
          }
        }
      }

      return this.Content("false");
    }

    public ActionResult GetInventoryDetailsForProduct()
    {
      // Each early empty response means something was not found: no id, no stock result, no
      // product item or no inventory catalog.
      var productId = WebUtil.GetFormValue("id");
      if (string.IsNullOrEmpty(productId))
      {
        return this.Content(string.Empty);
      }

      var inventoryResult = InventoryHelper.GetStockInformationForProduct(productId, false);
      if (inventoryResult == null)
      {
        return this.Content(string.Empty);
      }

      // When the stock data has no catalog name, the name is looked up through the product's
      // catalogName field.
      if (string.IsNullOrWhiteSpace(inventoryResult.InventoryCatalogName))
      {
        var product = Context.ContentDatabase.GetItem(productId);
        if (product == null)
        {
          return this.Content(string.Empty);
        }

        var catalogName = product.Fields["catalogName"].Value;

        var inventoryCatalog = InventoryHelper.GetInventoryCatalogForCatalog(catalogName);
        if (inventoryCatalog == null)
        {
          return this.Content(string.Empty);
        }

        inventoryResult.InventoryCatalogName = inventoryCatalog.InventoryCatalogName;
      }

      // Convert gives false or 0 for a null property value, so a missing setting reads as not
      // allowed and a missing quantity as zero.
      var backOrderable =
        Convert.ToBoolean(
          inventoryResult.Properties["Backorderable"],
          CultureInfo.CurrentCulture);

      var preorderable =
        Convert.ToBoolean(
          inventoryResult.Properties["Preorderable"],
          CultureInfo.CurrentCulture);

      var backOrderQty =
        Convert.ToInt32(
          inventoryResult.Properties["BackorderLimit"],
          CultureInfo.CurrentCulture);

      var preOrderQty =
        Convert.ToInt32(
          inventoryResult.Properties["PreorderLimit"],
          CultureInfo.CurrentCulture);

      var backOrderQtyRemaining =
        Convert.ToInt32(
          inventoryResult.Properties["BackorderedQuantity"],
          CultureInfo.CurrentCulture);

      var preOrderQtyRemaining =
        Convert.ToInt32(
          inventoryResult.Properties["PreorderedQuantity"],
          CultureInfo.CurrentCulture);

      // Unboxing a null property gives a null date, which is passed on to FormatSitecoreDateTime
      // unchanged.
      var preOrderDate = (DateTime?)inventoryResult.Properties["PreorderAvailabilityDate"];
      var backOrderDate = (DateTime?)inventoryResult.Properties["BackorderAvailabilityDate"];

      // LastModified becomes eight digits (year, month, day), or an empty string when it is unset.
      var result = new
             {
               InventoryCatalogName = inventoryResult.InventoryCatalogName,
               InventoryStatus = Enum.GetName(typeof(StockStatus), inventoryResult.InventoryStatus),
               Backorderable = backOrderable,
               Preorderable = preorderable,
               OnHandQuantity = inventoryResult.OnHandQuantity,
               ExcessOnHandQuantity = inventoryResult.ExcessOnHandQuantity,
               ReorderPoint = inventoryResult.ReorderPoint,
               TargetQuantity = inventoryResult.TargetQuantity,
               BackorderLimit = backOrderQty,
               PreorderLimit = preOrderQty,
               StockOutThreshold = inventoryResult.StockOutThreshold,
               PreorderAvailabilityDate = InventoryHelper.FormatSitecoreDateTime(preOrderDate),
               BackorderAvailabilityDate = InventoryHelper.FormatSitecoreDateTime(backOrderDate),
               LastRestocked = InventoryHelper.FormatSitecoreDateTime(inventoryResult.LastRestocked),
               LastModified =
                 inventoryResult.LastModified.HasValue
                   ? inventoryResult.LastModified.Value.ToString("yyyyMMdd", CultureInfo.CurrentCulture)
                   : string.Empty,
               UnitOfMeasure = inventoryResult.UnitOfMeasure,
               Memo = inventoryResult.Memo,
               BackorderedQuantity = backOrderQtyRemaining,
               PreorderedQuantity = preOrderQtyRemaining
             };

      return this.Json(result);
    }

    /// <summary>
    /// Add, delete and edit run in that order, each only when its form value is not blank. All
    /// three run even after an earlier failure, and the result is true only when none of them
    /// failed.
    /// </summary>
    private bool UpdateProductRelationships(FormCollection collection, Item productItem, List<string> messages)
    {
      string catalogItemId = collection["itemId"];
      string addedRelationships = collection["addedRelationships"];
      string deletedRelationships = collection["deletedRelationships"];
      string editedRelationships = collection["editedRelationships"];

      bool success = true;
      if (!string.IsNullOrWhiteSpace(addedRelationships))
      {
        if (!this.CreateCatalogRelationshipsForItem(CatalogClassTypes.ProductClass, catalogItemId, addedRelationships))
        {
          success = false;
        }
      }

      if (!string.IsNullOrWhiteSpace(deletedRelationships))
      {
        // Delete texts are kept apart and copied into messages only when the delete fails.
        var deleteMessages = new List<string>();
        if (!this.DeleteCatalogRelationshipsForItem(CatalogClassTypes.ProductClass, catalogItemId, deletedRelationships, deleteMessages))
        {
          success = false;
          messages.AddRange(deleteMessages);
        }
      }

      if (!string.IsNullOrWhiteSpace(editedRelationships))
      {
        // A failed edit marks the result as failed; a successful edit keeps any earlier add or
        // delete failure.
        if (!this.UpdateRelationshipsForItem(CatalogClassTypes.ProductClass, productItem, editedRelationships))
        {
          success = false;
        }
      }

      return success;
    }
  }
}
