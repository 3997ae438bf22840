/*
 * Handles creating commerce categories and saving edits to them. Create applies the same
 * display-name rules as the catalog controller, but with no uniqueness or language step, and hands
 * off to the base CreateItem. Update runs the base update and stops if it failed. It then applies
 * pipe-separated lists of added and removed products and child categories through
 * ICatalogRepository, keyed by item names, and re-queues each changed child for indexing. Finally
 * it applies relationship additions, deletions and edits. Only these relationship steps decide
 * whether the returned status is "failed" or "success|" followed by the item's __Updated value.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Web.Mvc;
  using CommerceServer.Core.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Search;
  using Sitecore.Data;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Speak.Applications;

  /// <summary>
  /// Defines the controller for CommerceCategory.
  /// </summary>
  public class CommerceCategoryController : BusinessController
  {
    /// <summary>
    /// Creates the specified item collection.
    /// </summary>
    /// <param name="collection">The item collection.</param>
    /// <returns>The Json result.</returns>
    public ActionResult Create(FormCollection collection)
    {
      string name;
      ID id;
      ID templateId;

      var displayName = collection["__Display name"];
      // A null result means the base fields passed. The display-name checks below add to it or
      // create it, so all errors come back together.
      var validationResults = this.ExtractBaseCreateFields(out name, out id, out templateId);

      // Whitespace-only is missing and the maximum is 128 characters. The else-if keeps this to at
      // most one display-name error.
      if (string.IsNullOrWhiteSpace(displayName))
      {
        if (validationResults == null)
        {
          validationResults = new UpdateActionResult
          {
            Status = "failed"
          };
        }

        validationResults.Errors.Add(new ValidationError
        {
          ControlId = "__Display-name",
          ErrorMessage = Translate.Text("Display Name is a required field.")
        });
      }
      else if (displayName.Length > 128)
      {
        if (validationResults == null)
        {
          validationResults = new UpdateActionResult
          {
            Status = "failed"
          };
        }

        validationResults.Errors.Add(new ValidationError
        {
          ControlId = "__Display-name",
          ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.")
        });
      }

      if (validationResults != null)
      {
        return Json(validationResults);
      }

      // No uniqueness check runs for categories. CreateItem builds the response itself.
      return this.CreateItem(collection, name, id, templateId);
    }

    /// <summary>
    /// Updates the item.
    /// </summary>
    /// <param name="collection">The item collection.</param>
    /// <returns>The Json result.</returns>
    [HttpPost]
    public override JsonResult Update(FormCollection collection)
    {
      var result = base.Update(collection);
      var actionResult = result.Data as UpdateActionResult;
      // A base failure, matched without regard to case, returns the base result unchanged, so no
      // associations or relationships are touched. A null Status lets processing go on.
      if (actionResult.Status != null && actionResult.Status.Equals("failed", StringComparison.OrdinalIgnoreCase))
      {
        return result;
      }

      // itemId is the category's Sitecore ID. The added and removed lists hold Sitecore item IDs
      // separated by pipes.
      string itemId = collection["itemId"];
      string addedProducts = collection["addedProducts"];
      string removedProducts = collection["removedProducts"];
      string addedCategories = collection["addedCategories"];
      string removedCategories = collection["removedCategories"];
      string addedRelationships = collection["addedRelationships"];
      string deletedRelationships = collection["deletedRelationships"];
      string updatedRelationships = collection["editedRelationships"];

      // The repository identifies categories and catalogs by name, so the category's "name" and
      // "catalogName" properties are read once and used for every association call.
      string currentCategoryName = this.GetPropertyValueFromSitecoreItem(itemId, "name");
      string catalogName = this.GetPropertyValueFromSitecoreItem(itemId, "catalogName");

      // A single repository instance serves all association changes in this request.
      var catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

      if (!string.IsNullOrWhiteSpace(addedProducts))
      {
        // Empty segments, such as the one after a trailing pipe in "a|b|", are skipped.
        foreach (var addedProduct in addedProducts.Split('|'))
        {
          if (!string.IsNullOrWhiteSpace(addedProduct))
          {
            this.AddCatalogItemToCategory(catalogRepository, catalogName, addedProduct, currentCategoryName, CatalogClassTypes.ProductClass);
          }
        }
      }

      if (!string.IsNullOrWhiteSpace(removedProducts))
      {
        foreach (var removedProduct in removedProducts.Split('|'))
        {
          if (!string.IsNullOrWhiteSpace(removedProduct))
          {
            this.RemoveCatalogItemFromCategory(catalogRepository, catalogName, removedProduct, currentCategoryName, CatalogClassTypes.ProductClass);
          }
        }
      }

      if (!string.IsNullOrWhiteSpace(addedCategories))
      {
        foreach (var childCategory in addedCategories.Split('|'))
        {
          if (!string.IsNullOrWhiteSpace(childCategory))
          {
            this.AddCatalogItemToCategory(catalogRepository, catalogName, childCategory, currentCategoryName, CatalogClassTypes.CategoryClass);
          }
        }
      }

      if (!string.IsNullOrWhiteSpace(removedCategories))
      {
        foreach (var childCategory in removedCategories.Split('|'))
        {
          if (!string.IsNullOrWhiteSpace(childCategory))
          {
            this.RemoveCatalogItemFromCategory(catalogRepository, catalogName, childCategory, currentCategoryName, CatalogClassTypes.CategoryClass);
          }
        }
      }

      // Only the relationship steps below can clear this flag. Association calls above that throw
      // are not caught here.
      bool wasSuccessful = true;

      if (!string.IsNullOrWhiteSpace(addedRelationships))
      {
        // The three relationship steps run in order (create, delete, then edit), and a failure in
        // one does not stop the next.
        if (!this.CreateCatalogRelationshipsForItem(CatalogClassTypes.CategoryClass, itemId, addedRelationships))
        {
          wasSuccessful = false;
        }
      }

      // Only the delete step collects messages, so the create and edit steps can only add to the
      // failure status.
      var errorMessages = new List<string>();
      if (!string.IsNullOrWhiteSpace(deletedRelationships))
      {
        if (!this.DeleteCatalogRelationshipsForItem(CatalogClassTypes.CategoryClass, itemId, deletedRelationships, errorMessages))
        {
          wasSuccessful = false;
        }
      }

      if (!string.IsNullOrWhiteSpace(updatedRelationships))
      {
        // The item is loaded only when there are edited relationships to apply.
        var item = this.LoadItemBasedOnFormCollection(collection);

        if (!this.UpdateRelationshipsForItem(CatalogClassTypes.CategoryClass, item, updatedRelationships))
        {
          wasSuccessful = false;
        }
      }

      if (!wasSuccessful)
      {
        actionResult.Status = "failed";

        // When delete messages exist they are the only errors reported, even if create or edit
        // also failed. Otherwise one generic error tied to the "relationships" control is added.
        if (errorMessages.Count > 0)
        {
            errorMessages.ForEach(msg => actionResult.Errors.Add(new ValidationError { ErrorMessage = msg }));
        }
        else
        {
            var error = new ValidationError {
                ControlId = "relationships",
                ErrorMessage = Translate.Text("An error occurred while saving relationship changes for this item.")
            };
            actionResult.Errors.Add(error);
        }
      }
      else
      {
        // The status carries the item's __Updated value after a pipe, so the client gets the new
        // timestamp together with the success marker.
        actionResult.Status = "success|" + this.GetPropertyValueFromSitecoreItem(itemId, "__Updated");
      }

      return Json(actionResult);
    }

    /// <summary>
    /// Adds the catalog item to category.
    /// </summary>
    /// <param name="catalogRepository">The catalog repository.</param>
    /// <param name="catalogName">Name of the catalog.</param>
    /// <param name="catalogItemId">The catalog item identifier.</param>
    /// <param name="categoryName">Name of the category.</param>
    /// <param name="catalogClassType">Type of the catalog class.</param>
    private void AddCatalogItemToCategory(ICatalogRepository catalogRepository, string catalogName, string catalogItemId, string categoryName, CatalogClassTypes catalogClassType)
    {
      Assert.IsNotNull(catalogRepository, "catalogRepository");

      var searchManager = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
      var database = Sitecore.Context.ContentDatabase;

      // The form passes Sitecore IDs, but the repository needs the entry's name. A blank name
      // skips both the association and the re-index, without an error.
      string catalogEntryId = GetPropertyValueFromSitecoreItem(catalogItemId, "name");

      if (!string.IsNullOrWhiteSpace(catalogEntryId))
      {
        catalogRepository.AddCategoryAssociation(catalogName, catalogEntryId, catalogClassType, categoryName, new Guid());
        // The child item is re-queued for indexing so that search results reflect its new parent
        // category.
        searchManager.AddToIndexingQueue(new Sitecore.Data.ID(catalogItemId), database);
      }
    }

    /// <summary>
    /// Removes the catalog item from a category.
    /// </summary>
    /// <param name="catalogRepository">The catalog repository.</param>
    /// <param name="catalogName">Name of the catalog.</param>
    /// <param name="catalogItemId">The catalog item identifier.</param>
    /// <param name="categoryName">Name of the category.</param>
    /// <param name="catalogClassType">Type of the catalog class.</param>
    private void RemoveCatalogItemFromCategory(ICatalogRepository catalogRepository, string catalogName, string catalogItemId, string categoryName, CatalogClassTypes catalogClassType)
    {
      Assert.IsNotNull(catalogRepository, "catalogRepository");

      var searchManager = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
      var database = Sitecore.Context.ContentDatabase;

      // Uses the same name lookup as adding. A blank name again skips the call without an error.
      string catalogEntryId = GetPropertyValueFromSitecoreItem(catalogItemId, "name");

      if (!string.IsNullOrWhiteSpace(catalogEntryId))
      {
        catalogRepository.DeleteCategoryAssociation(catalogName, catalogEntryId, catalogClassType, categoryName);
        // The child is re-indexed after removal so that search no longer lists it under this
        // category.
        searchManager.AddToIndexingQueue(new Sitecore.Data.ID(catalogItemId), database);
      }
    }
  }
}
