/*
 * Handles creating, updating and purging commerce catalogs, and keeps each catalog item's language
 * versions in line with the languages chosen on the form. Create checks the display name, then
 * checks name uniqueness against the search index, creates the item through the base controller
 * and only then applies languages. Update runs the base update first and then applies languages.
 * Any exception becomes a failed JSON result. UpdateCatalogLanguages compares the form's
 * pipe-separated LCIDs with the item's existing versions, adds missing versions and removes extra
 * ones under a SecurityDisabler. When the language being removed is set in DefaultLanguage or
 * ReportingLanguage, those fields are redirected first.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using CommerceServer.Core.Catalog;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Web;
  using System.Web.Mvc;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Search;
  using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
  using Sitecore.ContentSearch;
  using Sitecore.Data;
  using Sitecore.Data.Engines;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Managers;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.SecurityModel;
  using Sitecore.Speak.Applications;
  using Sitecore.Web;

  /// <summary>
  /// Defines the CommerceCatalogBaseController class.
  /// </summary>
  public class CommerceCatalogBaseController : BusinessController
  {
    /// <summary>
    /// Creates the specified item collection.
    /// </summary>
    /// <param name="collection">The item collection.</param>
    /// <returns>The Json result.</returns>
    [HttpPost]
    public ActionResult Create(FormCollection collection)
    {
      string name;
      ID id;
      ID templateId;

      // The display name is read straight from the form and checked here, on top of the base
      // fields that ExtractBaseCreateFields validates.
      var displayName = collection["__Display name"];
      // A null result means the base fields raised no errors. The display-name checks below either
      // create a failed result or add to the one returned here, so every error is reported in one
      // response.
      var validationResults = this.ExtractBaseCreateFields(out name, out id, out templateId);

      // Whitespace-only counts as missing. Because of the else-if, at most one display-name error
      // is added: a 129-character name fails the length check, while a 128-character name passes.
      if (string.IsNullOrWhiteSpace(displayName))
      {
        if (validationResults == null)
        {
          validationResults = new UpdateActionResult { Status = "failed" };
        }

        validationResults.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name is a required field.") });
      }
      else if (displayName.Length > 128)
      {
        if (validationResults == null)
        {
          validationResults = new UpdateActionResult { Status = "failed" };
        }

        validationResults.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.") });
      }

      if (validationResults != null)
      {
        return this.Json(validationResults);
      }

      // Uniqueness is checked only after every field passes validation, so a failed form never
      // queries the search index. This error has no ControlId, so it is not tied to any form
      // control.
      if (!IsItemUnique(name, id.ToString()))
      {
        var uniqueValidationResult = new UpdateActionResult { Status = "failed" };
        uniqueValidationResult.Errors.Add(new ValidationError { ErrorMessage = Translate.Text("A catalog with that name already exists.") });
        return this.Json(uniqueValidationResult);
      }

      // This list is only a starting value, because the out parameter below always replaces it.
      var errors = new List<ValidationError>();
      var createdItemId = this.CreateItemAndReturnId(collection, name, id, templateId, out errors);
      // Both a non-null id and an empty error list are needed. Languages are therefore only
      // applied to an item that was created cleanly. On success the raw id is returned as content
      // instead of JSON.
      if (createdItemId != null && errors.Count == 0)
      {
        var updatedCatalogLanguages = WebUtil.GetFormValue("languages");
        // On create the default language comes from "defaultLanguageOnCreate", while Update reads
        // "DefaultLanguage".
        var defaultLanguage = WebUtil.GetFormValue("defaultLanguageOnCreate");
        this.UpdateCatalogLanguages(createdItemId, updatedCatalogLanguages, defaultLanguage);
        return this.Content(createdItemId);
      }

      // Reached when creation returned no id or reported errors, and returns those errors as they
      // were reported.
      var errorResults = new UpdateActionResult { Status = "failed" };
      errorResults.Errors.AddRange(errors);
      return this.Json(errorResults);
    }

    /// <summary>
    /// Deffer item update to the parent.
    /// </summary>
    /// <param name="collection">The item collection.</param>
    /// <returns>The Json result.</returns>
    public override JsonResult Update(FormCollection collection)
    {
      UpdateActionResult result = null;

      try
      {
        // The as-cast gives null if the base result's Data is not an UpdateActionResult. Languages
        // are applied below whatever status the base update reports, and only an exception
        // replaces this result.
        result = base.Update(collection).Data as UpdateActionResult;

        // languages
        var catalogItemId = WebUtil.GetFormValue("itemId");
        var updatedCatalogLanguages = WebUtil.GetFormValue("languages");
        var defaultLanguage = WebUtil.GetFormValue("DefaultLanguage");
        this.UpdateCatalogLanguages(catalogItemId, updatedCatalogLanguages, defaultLanguage);
      }
      catch (Exception ex)
      {
        result = new UpdateActionResult { Status = "failed" };
        // The failure is tied to the "languages" control even when the exception came from the
        // base update, and the raw exception text is appended to the translated message.
        var error = new ValidationError { ControlId = "languages", ErrorMessage = Translate.Text("An error occurred while saving the catalog.") + ex.Message };
        result.Errors.Add(error);
      }

      return Json(result);
    }

    /// <summary>
    /// Purges the deleted items.
    /// </summary>
    /// <param name="catalogName">The catalog name.</param>
    /// <returns>The action result.</returns>
    public virtual ActionResult PurgeDeletedItems(string catalogName)
    {
      string message = string.Empty;

      try
      {
        // Any exception, including one from a catalog that can't be found, becomes the message.
        // The response is the same JSON shape for success and failure, so only the message text
        // tells them apart.
        ICatalogRepository catalogRepository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
        var catalog = catalogRepository.GetCatalog(catalogName);
        catalog.PurgeDeletedItems();
        message = Translate.Text("The purging of deleted catalog items is complete.");
      }
      catch (Exception ex)
      {
        message = ex.Message;
      }

      return this.Json(new { message = message });
    }

    /// <summary>
    /// Determines whether item is unique.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="templateId">The template identifier.</param>
    /// <returns>
    ///   <c>true</c> if item is unique; otherwise, <c>false</c>.
    /// </returns>
    private bool IsItemUnique(string name, string templateId)
    {
      // The search context is disposed when the using block ends, including on an early return.
      using (var index = CommerceSearchController.GetSearchIndex().CreateSearchContext())
      {
        // A match needs a Catalog or VirtualCatalog entry with exactly this name and template id.
        // A single hit makes the name not unique.
        var commerceSearchResultItems =
          index.GetQueryable<CommerceBaseCatalogSearchResultItem>()
              .Where(item => item.CommerceSearchItemType == "Catalog" || item.CommerceSearchItemType == "VirtualCatalog")
              .Where(item => item.Name == name)
              .Where(item => item.TemplateId == Sitecore.Data.ID.Parse(templateId));

        if (commerceSearchResultItems != null && commerceSearchResultItems.Count() > 0)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Updates the catalog languages.
    /// </summary>
    /// <param name="catalogId">The catalog identifier.</param>
    /// <param name="updatedCatalogLanguages">The updated catalog languages.</param>
    /// <param name="defaultLanguage">The default language.</param>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private void UpdateCatalogLanguages(string catalogId, string updatedCatalogLanguages, string defaultLanguage)
    {
      // Throws when the id is null or empty, before any language work.
      Assert.ArgumentNotNullOrEmpty(catalogId, "catalogId");

      // A null or blank languages value leaves every existing version untouched. It is not read as
      // "remove all languages".
      if (!string.IsNullOrWhiteSpace(updatedCatalogLanguages))
      {
        // The value is a pipe-separated list of LCIDs, e.g. "1033|1036". A non-numeric entry makes
        // Convert.ToInt32 throw, and Update turns that into a failed result.
        var updatedLanguageArray = updatedCatalogLanguages.Split('|');

        // This item is loaded in the context language. Its DisplayName is copied into a new
        // default-language version, and its DefaultLanguage and ReportingLanguage fields are
        // edited on removal.
        var catalogItem = Sitecore.Context.ContentDatabase.GetItem(catalogId);

        // Versions are matched to LCIDs by converting each language name to a culture. The
        // ordering does not change which languages are added or removed. Example: form "1033|1036"
        // against versions en and de gives add 1036 and remove 1031.
        var existingLanguageVersions = catalogItem.Versions.GetVersions(addCurrentLanguage: true).OrderBy(item => item.Language.Name);

        var languagesToBeAdded = new List<int>();
        var languagesToBeRemoved = new List<int>();

        // find languages that exist in the updatedCatalogLanguages string but don't exist as item versions
        foreach (var updatedLanguageString in updatedLanguageArray)
        {
          var updatedLanguage = Convert.ToInt32(updatedLanguageString, CultureInfo.InvariantCulture);

          var itemFound = false;
          foreach (var catalogLanguageVersion in existingLanguageVersions)
          {
            if (CultureInfo.GetCultureInfo(CommerceUtility.ConvertLanguageToCulture(catalogLanguageVersion.Language.Name)).LCID == updatedLanguage)
            {
              itemFound = true;
            }
          }

          if (!itemFound)
          {
            languagesToBeAdded.Add(updatedLanguage);
          }
        }

        // find languages that don't exist in the updatedCatalogLanguages string but have item versions
        foreach (var catalogLanguageVersion in existingLanguageVersions)
        {
          var catalogLanguageVersionCulture = CultureInfo.GetCultureInfo(CommerceUtility.ConvertLanguageToCulture(catalogLanguageVersion.Language.Name));

          var itemFound = false;
          foreach (var updatedLanguageString in updatedLanguageArray)
          {
            var updatedLanguage = Convert.ToInt32(updatedLanguageString, CultureInfo.InvariantCulture);
            if (catalogLanguageVersionCulture.LCID == updatedLanguage)
            {
              itemFound = true;
            }
          }

          if (!itemFound)
          {
            languagesToBeRemoved.Add(catalogLanguageVersionCulture.LCID);
          }
        }

        // add item versions for updatedCatalogLanguages without item versions
        using (new SecurityDisabler())
        {
          // Each language to add is turned back from an LCID into a culture name and then into a
          // Sitecore language, and the item is fetched in that language.
          foreach (var updatedLanguageCultureInfoLcid in languagesToBeAdded)
          {
            var updatedLanguageCultureInfo = new CultureInfo(updatedLanguageCultureInfoLcid);

            var updatedLanguage = LanguageManager.GetLanguage(CommerceUtility.ConvertCultureToLanguage(updatedLanguageCultureInfo.Name));
            var updatedCatalogItem = Sitecore.Context.ContentDatabase.GetItem(catalogId, updatedLanguage);
            // A version is added only when the item has none in that language, so a repeated save
            // does not stack versions.
            if (updatedCatalogItem != null && updatedCatalogItem.Versions.Count == 0)
            {
              updatedCatalogItem.Versions.AddVersion();
              // The culture name must match defaultLanguage exactly, with case, e.g. "fr-FR". Only
              // then is an empty display name filled from the context-language item.
              if (updatedLanguageCultureInfo.Name.Equals(defaultLanguage, StringComparison.Ordinal))
              {
                if (string.IsNullOrWhiteSpace(updatedCatalogItem[FieldIDs.DisplayName]))
                {
                    updatedCatalogItem.Editing.BeginEdit();
                    updatedCatalogItem[FieldIDs.DisplayName] = catalogItem.DisplayName;
                    updatedCatalogItem.Editing.EndEdit();
                }
              }
            }
          }

          // Languages to remove go through the same LCID-to-language conversion, and a version is
          // removed only if one exists.
          foreach (var catalogLanguageVersionLinqItem in languagesToBeRemoved)
          {
            var catalogLanguageVersionCulture = new CultureInfo(catalogLanguageVersionLinqItem);

            var catalogLanguageVersion = LanguageManager.GetLanguage(CommerceUtility.ConvertCultureToLanguage(catalogLanguageVersionCulture.Name));

            var catalogLanguageVersionItem = Sitecore.Context.ContentDatabase.GetItem(catalogId, catalogLanguageVersion);

            if (catalogLanguageVersionItem != null && catalogLanguageVersionItem.Versions.Count > 0)
            {
              // A language being removed must not stay set as DefaultLanguage or
              // ReportingLanguage, so either field holding it is switched to defaultLanguage
              // before the version is removed.
              if (catalogItem["DefaultLanguage"].Equals(catalogLanguageVersionCulture.Name) || catalogItem["ReportingLanguage"].Equals(catalogLanguageVersionCulture.Name))
              {
                  catalogItem.Editing.BeginEdit();

                  if (catalogItem["DefaultLanguage"].Equals(catalogLanguageVersionCulture.Name))
                  {
                      catalogItem["DefaultLanguage"] = defaultLanguage;
                  }

                  if (catalogItem["ReportingLanguage"].Equals(catalogLanguageVersionCulture.Name))
                  {
                      catalogItem["ReportingLanguage"] = defaultLanguage;
                  }

                  catalogItem.Editing.EndEdit();
              }

              // Remove the version for the given language
              catalogLanguageVersionItem.Versions.RemoveVersion();
            }
          }
        }
      }
    }
  }
}
