/*
 * Serves the merchandising admin screens: it loads Sitecore items from the content database,
 * writes posted form values into their fields, validates them, and answers with JSON status
 * objects. Update, PerformUpdate and CreateItemAndReturnId all follow the same order: find the
 * item, call BeginEdit, map the form with MapFormCollectionToSitecoreItem, run
 * ValidationHelper.ValidateItem, then call EndEdit only when no errors were found. Catalog
 * relationships are added, deleted or re-described from pipe-separated lists of
 * semicolon-separated entries; successful repository calls are followed by cache removal and
 * reindex queueing of the source item. The language comes from the form, a "commerceLang" cookie,
 * or the current Sitecore language.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using CommerceServer.Core.Catalog;
    using global::Sitecore;
    using global::Sitecore.Commerce.Connect.CommerceServer;
    using global::Sitecore.Commerce.Connect.CommerceServer.Catalog;
    using global::Sitecore.Commerce.Connect.CommerceServer.Catalog.Fields;
    using global::Sitecore.Commerce.Connect.CommerceServer.Extensions;
    using global::Sitecore.Commerce.Connect.CommerceServer.Pipelines;
    using global::Sitecore.Commerce.Connect.CommerceServer.Search;
    using global::Sitecore.Data;
    using global::Sitecore.Data.Items;
    using global::Sitecore.Diagnostics;
    using global::Sitecore.Globalization;
    using global::Sitecore.SecurityModel;
    using global::Sitecore.Web;

    /// <summary>
    /// BaseController.GetRequestedLanguageName calls back into GetRequestUserLanguage here, so both
    /// classes resolve the request language the same way.
    /// </summary>
    public class BusinessController : BaseController
    {
        /// <summary>Gets the request user language.</summary>
        /// <returns>The request user language.</returns>
        public static string GetRequestUserLanguage()
        {
            // A posted "language" form value takes precedence; the cookie and then
            // Language.Current are consulted only when it is missing or whitespace.
            string language = WebUtil.GetFormValue("language");

            // If the language cookie contains a language code then use that
            if (string.IsNullOrWhiteSpace(language))
            {
                // Requires a live HttpContext; the cookie value is used as-is, and the current
                // Sitecore language is the final fallback when no cookie was sent.
                System.Web.HttpCookie langCookie = System.Web.HttpContext.Current.Request.Cookies["commerceLang"];
                language = langCookie != null ? langCookie.Value : Language.Current.Name;
            }

            // Whichever of the three sources supplied the value, it passes through
            // CommerceUtility.ConvertCultureToLanguage, so callers always receive the converted
            // form.
            return CommerceUtility.ConvertCultureToLanguage(language);
        }

        /// <summary>
        /// Unlike GetRequestUserLanguage, this ignores any posted "language" value and looks only
        /// at the "commerceLang" cookie, returning a Language object rather than a name.
        /// </summary>
        public static Language GetUserDisplayLanguage()
        {
            System.Web.HttpCookie langCookie = System.Web.HttpContext.Current.Request.Cookies["commerceLang"];
            if (langCookie == null)
            {
                return Language.Current;
            }

            string unformattedLanguage = CommerceUtility.ConvertCultureToLanguage(langCookie.Value);
            Language currentLanguage;
            // TryParse keeps a malformed cookie value from throwing; such a value falls through to
            // Language.Current, the same as having no cookie.
            if (Language.TryParse(unformattedLanguage, out currentLanguage))
            {
                return currentLanguage;
            }

            return Language.Current;
        }

        #region C.R.U.D. Methods

 
        /// <summary>
        /// Performs an update on the item based on the form collection passed in
        /// </summary>
        /// <param name="collection">The form collection applying to the update</param>
        /// <returns>A json result containing the status of the operation</returns>
        [HttpPost]
        public virtual JsonResult Update(FormCollection collection)
        {
            // The client echoes back the "__Updated" value it received earlier; it is compared
            // below as an optimistic concurrency check.
            string lastServerUpdate = collection["lastModified"];

            // Returns null when the ID is valid but no item exists in the requested language,
            // which the next branch reports to the client.
            Item item = this.LoadItemBasedOnFormCollection(collection);

            if (item == null)
            {
                return this.Json(
                    new UpdateActionResult
                    {
                        Status = "failed",
                        Errors =                      
                        {                               
                            new ValidationError 
                            {
                                    ErrorMessage = Translate.Text("This content node could not be found"),
                            }
                        }
                    });
            }

            bool overridePriorChanges = false;
            // A missing or unrecognised "overrideChanges" value counts as false, so the
            // concurrency check stays active unless the client explicitly posts "true".
            if (!bool.TryParse(collection["overrideChanges"], out overridePriorChanges))
            {
                overridePriorChanges = false;
            }

            // If someone saved the item after the client loaded it, the stored "__Updated" string
            // differs, and nothing is written. For example, if the client sent X but Y is stored,
            // the client gets "priorUpdate" and can resend with overrideChanges=true to force the
            // save.
            if (item.Fields["__Updated"].ToString() != lastServerUpdate && !overridePriorChanges)
            {
                return this.Json(new UpdateActionResult() { Status = "priorUpdate" });
            }

            return this.PerformUpdate(item, collection);
        }

        /// <summary>
        /// Validates the data.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>An JSON result.</returns>
        public JsonResult Validate(FormCollection collection)
        {
            // Maps and validates exactly as PerformUpdate does, but skips the extra display-name
            // checks and never calls EndEdit; only a status and any errors are returned.
            Item item = this.LoadItemBasedOnFormCollection(collection);

            // Map the form data
            item.Editing.BeginEdit();

            this.MapFormCollectionToSitecoreItem(item, collection);

            List<ValidationError> errors = ValidationHelper.ValidateItem(item);

            if (errors.Count == 0)
            {
                return this.Json(
                    new UpdateActionResult
                    {
                        Status = "success"
                    });
            }
            else
            {
                UpdateActionResult result = new UpdateActionResult() { Status = "failed" };
                result.Errors.AddRange(errors);
                return this.Json(result);
            }
        }

 
        /// <summary>
        /// Deletes sitecore item(s)
        /// </summary>
        /// <returns>List of items that could not be deleted</returns>
        public virtual JsonResult Delete()
        {
            // Read the form collection
            string itemsToDelete = WebUtil.GetFormValue("itemsToDelete");

            // List to collect errors, if any
            var errors = new List<string>();
            // "itemsToDelete" holds item IDs separated by '|'. A missing or empty value skips the
            // loop and returns an empty Errors list.
            if (!string.IsNullOrEmpty(itemsToDelete))
            {
                // Create a List from the parameters
                var idList = new List<string>(itemsToDelete.Split('|'));
                Database contentDatabase = global::Sitecore.Context.ContentDatabase;
                foreach (string itemId in idList)
                {
                    // Starts as the raw ID so the error message still names something if ID.Parse
                    // throws or the lookup fails before DisplayName is read.
                    string itemName = itemId;
                    // Each ID gets its own try block, so one failed deletion is recorded and the
                    // remaining IDs are still processed.
                    try
                    {
                        Item item = contentDatabase.GetItem(ID.Parse(itemId));
                        itemName = item.DisplayName;
                        item.DeleteAsCatalogItem();
                    }
                    catch (Exception exc)
                    {
                        // The translated prefix and the exception message are joined directly,
                        // with no separator added between them.
                        errors.Add(Translate.Text("Delete of {0} failed.", itemName) + exc.Message);
                    }
                }
            }

            // An empty Errors array tells the client that every listed item was deleted.
            return this.Json(new { Errors = errors });
        }

        #endregion
  
        /// <summary>
        /// Validates the display name.
        /// </summary>
        /// <param name="item">The item to validate the display name.</param>
        /// <param name="controlId">the control identifier.</param>
        /// <returns>A validation error.</returns>
        public ValidationError ValidateDisplayName(Item item, string controlId = "__Display name")
        {
            // The emptiness check reads the raw "__Display name" field when the item has that
            // field, and item.DisplayName otherwise. The length check that follows always uses
            // item.DisplayName.
            Assert.IsNotNull(item, "item");
            if (string.IsNullOrWhiteSpace(item.Fields["__Display name"] == null ? item.DisplayName : item.Fields["__Display name"].Value))
            {
                return new ValidationError
                           {
                               ControlId = controlId,
                               ErrorMessage = Translate.Text("Display Name is a required field.")
                           };
            }

            // For example, a 129-character display name fails here and a 128-character one passes.
            // Only the first failing rule is reported, and null means the item is valid.
            if (item.DisplayName.Length > 128)
            {
                return new ValidationError
                           {
                               ControlId = controlId,
                               ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.")
                           };
            }

            return null;
        }

        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="item">The item to validate the name.</param>
        /// <returns>A validation error.</returns>
        public ValidationError ValidateName(Item item)
        {
            // Applies the same rules (required, at most 85 characters) that
            // ExtractBaseCreateFields applies to the posted name before an item is created.
            if (string.IsNullOrWhiteSpace(item.Name))
            {
                return new ValidationError
                {
                    ControlId = "Name",
                    ErrorMessage = Translate.Text("Name is a required field.")
                };
            }

            if (item.Name.Length > 85)
            {
                return new ValidationError
                {
                    ControlId = "Name",
                    ErrorMessage = Translate.Text("Name must be 85 characters or fewer.")
                };
            }

            return null;
        }
        /// <summary>
        /// Performs an update of the item fields to the form collection values.
        /// </summary>
        /// <param name="item">The item being updated</param>
        /// <param name="collection">The form collection providing the update values</param>
        /// <returns>A JSON result indicating the success or errors</returns>
        protected JsonResult PerformUpdate(Item item, FormCollection collection)
        {
            // Map the form data
            item.Editing.BeginEdit();
            // Field writes must happen after BeginEdit, so the mapping runs inside the edit
            // session opened on the previous line.
            this.MapFormCollectionToSitecoreItem(item, collection);

            // Check for validation errors            
            List<ValidationError> errors = ValidationHelper.ValidateItem(item);

            // These display-name errors are added on top of the ValidationHelper results and use
            // the control ID "__Display-name", not the "__Display name" default used by
            // ValidateDisplayName.
            if (string.IsNullOrWhiteSpace(item.DisplayName))
            {
                errors.Add(new ValidationError
                               {
                                   ControlId = "__Display-name",
                                   ErrorMessage = Translate.Text("Display Name is a required field.")
                               });
            }
            else if (item.DisplayName.Length > 128)
            {
                errors.Add(new ValidationError
                               {
                                   ControlId = "__Display-name",
                                   ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.")
                               });
            }

            // EndEdit is reached only when the combined error list is empty; any error leaves the
            // edit uncommitted and returns "failed" with every error.
            if (errors.Count == 0)
            {
                // No errors, so save the item
                item.Editing.EndEdit();
                // The item is loaded again after EndEdit so the returned "__Updated" value
                // reflects this save. It follows "success|", and the client can send it back as
                // lastModified on its next Update.
                Item updatedItem = this.LoadItemBasedOnFormCollection(collection);
                return this.Json(new UpdateActionResult() { Status = "success|" + updatedItem.Fields["__Updated"].ToString() });
            }
            else
            {
                // Validation errors, so don't save the item
                UpdateActionResult result = new UpdateActionResult() { Status = "failed" };
                result.Errors.AddRange(errors);
                return this.Json(result);
            }
        }

        /// <summary>
        /// Loads the item based on form collection.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>The sitecore item</returns>
        protected Item LoadItemBasedOnFormCollection(FormCollection collection)
        {
            // ID.Parse below throws if "itemId" is missing or not a valid ID string; only a
            // well-formed ID with no matching item yields null.
            string itemId = collection["itemId"];
            string language = collection["currentLanguage"];
            // Only an empty value or exactly "en-US" becomes "en". Any other code, such as
            // "fr-FR", is passed unchanged to Language.Parse.
            if (string.IsNullOrWhiteSpace(language) || language.Equals("en-US"))
            {
                language = "en";
            }

            Language currentLanguage = Language.Parse(language);

            Item item = global::Sitecore.Context.ContentDatabase.GetItem(ID.Parse(itemId), currentLanguage);
            return item;
        }

        /// <summary>
        /// Standard fields ("__" names) are the system's own, except the display name that the forms and the grid edit.
        /// </summary>
        /// <param name="fieldName">The field name.</param>
        /// <returns>Whether a client may write the field.</returns>
        protected static bool IsEditableFieldName(string fieldName)
        {
            // Uses an ordinal prefix test. For example, "Description" is editable, "__Updated" is
            // not, and "__Display name" is editable only with that exact spelling and case.
            return !fieldName.StartsWith("__", StringComparison.Ordinal) || fieldName.Equals("__Display name");
        }

        /// <summary>
        /// Maps the form collection to sitecore item.
        /// </summary>
        /// <param name="sitecoreItem">The sitecore item.</param>
        /// <param name="collection">The collection.</param>
        protected void MapFormCollectionToSitecoreItem(Item sitecoreItem, FormCollection collection)
        {
            // Update item's name and display name
            if (collection["Name"] != null)
            {
                // The item's Name is set from the form before the loop runs, and the loop does not
                // exclude the "Name" key.
                sitecoreItem.Name = collection["Name"];
            }

            // Every posted key except "itemId" and the system "__" fields is written to the item
            // field of the same name.
            foreach (string key in collection.AllKeys)
            {
                if (key.Equals("itemId") || !IsEditableFieldName(key))
                {
                    continue;
                }

                bool tempValue;
                // Values that parse as booleans (case-insensitive "true" or "false") are stored as
                // "1" or "0". For example, "True" becomes Convert.ToInt32(true), which is "1". All
                // other values are copied verbatim.
                if (bool.TryParse(collection[key], out tempValue))
                {
                    sitecoreItem[key] = Convert.ToInt32(tempValue).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    sitecoreItem[key] = collection[key];
                }
            }
        }

        /// <summary>
        /// Creates a Sitecore item.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="name">The name.</param>
        /// <param name="sitecoreTemplateId">The sitecore template id.</param>
        /// <param name="sitecoreParentId">The sitecore parent id.</param>
        /// <returns>A Json result</returns>
        protected virtual ActionResult CreateItem(
            FormCollection collection,
            string name,
            ID sitecoreTemplateId,
            ID sitecoreParentId)
        {
            // List to collect errors, if any
            var errors = new List<ValidationError>();

            // Exceptions thrown while creating the item, such as a missing parent or template, are
            // turned into a "failed" JSON result instead of propagating.
            try
            {
                // Create the new item
                string itemId = this.CreateItemAndReturnId(collection, name, sitecoreTemplateId, sitecoreParentId, out errors);
                // On success the response is plain text holding the new item's ID, not JSON; every
                // failure path returns a JSON UpdateActionResult instead.
                if (itemId != null && errors.Count == 0)
                {
                    return this.Content(itemId);
                }

                var result = new UpdateActionResult { Status = "failed" };
                result.Errors.AddRange(errors);

                return this.Json(result);
            }
            catch (Exception exc)
            {
                UpdateActionResult result = new UpdateActionResult { Status = "failed" };
                // The exception message becomes an error without a ControlId.
                result.Errors.Add(new ValidationError { ErrorMessage = exc.Message });

                // This won't get tagged correctly by the client side javascript, so
                // the error is non-specific for the user
                return this.Json(result);
            }
        }

        /// <summary>
        /// Creates the item and return the created item id.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <param name="name">The name.</param>
        /// <param name="sitecoreTemplateId">The sitecore template id.</param>
        /// <param name="sitecoreParentId">The sitecore parent id.</param>
        /// <param name="errors">The errors.</param>
        /// <returns>The string containing the created item id</returns>
        protected virtual string CreateItemAndReturnId(
            FormCollection collection,
            string name,
            ID sitecoreTemplateId,
            ID sitecoreParentId,
            out List<ValidationError> errors)
        {           
            Database db = global::Sitecore.Context.ContentDatabase;

            TemplateItem itemTemplate = db.GetTemplate(sitecoreTemplateId);
            Item itemParent = db.GetItem(sitecoreParentId);

            // Both branches below overwrite this initial value, so callers see either the new ID
            // or null.
            string createdItemId = string.Empty;

            // Creating, mapping, validating and, when needed, deleting the item all run with
            // Sitecore security checks suppressed for this block.
            using (new SecurityDisabler())
            {
                // Create the new item
                Item newItem = itemParent.Add(name, itemTemplate);

                // This removes "Name" from the caller's collection, so mapping cannot rename the
                // item that was just created with the name argument.
                collection.Remove("Name");
                newItem.Editing.BeginEdit();
                this.MapFormCollectionToSitecoreItem(newItem, collection);

                // The out parameter is assigned on every path that returns normally; if an
                // exception occurs earlier, it propagates to CreateItem.
                errors = ValidationHelper.ValidateItem(newItem);

                // no validation errors add the item, otherwise delete the added item
                if (errors.Count == 0)
                {
                    newItem.Editing.EndEdit();
                    // The new item is committed only when ValidationHelper reports no errors.
                    createdItemId = newItem.ID.ToString();
                }
                else
                {
                    // Not valid, so remove the item                
                    newItem.Delete();
                    // The invalid item has already been deleted, so a failed validation leaves no
                    // item behind, and null tells CreateItem to report the errors.
                    createdItemId = null;
                }
            }

            return createdItemId;
        }

        /// <summary>
        /// Extracts the base create fields.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sitecoreTemplateId">The sitecore template id.</param>
        /// <param name="sitecoreParentId">The sitecore parent id.</param>
        /// <returns>An upfate action result</returns>
        protected virtual UpdateActionResult ExtractBaseCreateFields(
            out string name,
            out ID sitecoreTemplateId,
            out ID sitecoreParentId)
        {
            // Reads the posted values through WebUtil rather than a FormCollection; the name and
            // both IDs come from the same request.
            string templateId = WebUtil.GetFormValue("templateId");
            string skParentId = WebUtil.GetFormValue("parentId");
            name = WebUtil.GetFormValue("name");
            sitecoreTemplateId = null;
            sitecoreParentId = null;
            // Errors accumulate rather than stopping at the first one, so the client sees every
            // problem at once.
            UpdateActionResult result = new UpdateActionResult { Status = "failed" };

            // Parse the IDs, adding errors so an uniform model error is produced for the client, 
            // which the controller can then return before doing the Sitecore item create
            if (!ID.TryParse(templateId, out sitecoreTemplateId))
            {
                // ID parse failures carry a generic message with no ControlId, since the user
                // cannot edit these values directly.
                result.Errors.Add(new ValidationError { ErrorMessage = "General Failure" });
            }

            if (!ID.TryParse(skParentId, out sitecoreParentId))
            {
                result.Errors.Add(new ValidationError { ErrorMessage = "General Failure" });
            }

            // For example, a 90-character name yields one "85 characters or fewer" error tagged to
            // the "Name" control.
            if (string.IsNullOrWhiteSpace(name))
            {
                result.Errors.Add(new ValidationError
                                      {
                                          ControlId = "Name",
                                          ErrorMessage = Translate.Text("Name is a required field.")
                                      });
            }
            else if (name.Length > 85)
            {
                result.Errors.Add(new ValidationError
                                      {
                                          ControlId = "Name",
                                          ErrorMessage = Translate.Text("Name must be 85 characters or fewer.")
                                      });
            }

            if (result.Errors.Count > 0)
            {
                return result;
            }

            // Null means every field passed, and the caller may go on to CreateItem with the out
            // values; a non-null result is returned to the client as it stands.
            return null;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sitecore", Justification = "Sitecore is the correct spelling.")]
        protected string GetPropertyValueFromSitecoreItem(string itemId, string fieldName)
        {
            // Both asserts throw when an argument is null or empty.
            Assert.IsNotNullOrEmpty(itemId, "itemId");
            Assert.IsNotNullOrEmpty(fieldName, "fieldName");

            Item item = global::Sitecore.Context.ContentDatabase.GetItem(new ID(itemId));

            if (item != null)
            {
                // Only the exact lowercase key "name" returns the item name; any other string is
                // read as a field. A missing item yields null.
                if (fieldName == "name")
                {
                    return item.Name;
                }

                return item[fieldName];
            }

            return null;
        }

        /// <summary>
        /// Creates the relationship for an item.
        /// </summary>
        /// <param name="sourceClassType">A CatalogClassType that specifies the source item. Valid info is CatalogClassTypes.Catalog, CatalogClassTypes.Category, and CatalogClassTypes.Product</param>
        /// <param name="sourceItemId">The source item id.</param>
        /// <param name="addedRelationshipsDelimitedList">The added relationships delimited list.</param>
        /// <returns>
        /// true if the relationship was created, otherwise false.
        /// </returns>
        protected bool CreateCatalogRelationshipsForItem(CatalogClassTypes sourceClassType, string sourceItemId, string addedRelationshipsDelimitedList)
        {
            Assert.IsNotNullOrEmpty(sourceItemId, "sourceItemId");
            Assert.IsNotNullOrEmpty(addedRelationshipsDelimitedList, "addedRelationshipsDelimitedList");

            // The repository and the search manager are obtained from CommerceTypeLoader on each
            // call.
            ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            // Entries are separated by '|' and their parts by ';', in the form
            // targetId;targetType;relationshipName;description;isShared[;sortOrder]. For example:
            // "{guid};Category;Accessories;Extra items;false".
            string[] idArray = addedRelationshipsDelimitedList.Split('|');

            bool returnVal = true;

            ICommerceSearchManager commerceSearchManager = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
            Database db = global::Sitecore.Context.ContentDatabase;
            Item sourceItem = db.GetItem(sourceItemId);
            // Throws if the source item is missing or has no "catalogName" field; the repository
            // identifies items by catalog name and item name, not by Sitecore ID.
            string sourceCatalogName = sourceItem.Fields["catalogName"].Value; 
            string sourceItemName = sourceItem.Name; 

            foreach (string newRelationship in idArray)
            {
                string[] values = newRelationship.Split(';');

                // Entries with fewer than five parts are skipped without any error.
                if (values.Length >= 5)
                {
                    string targetItemId = values[0];
                    string targetItemType = values[1];
                    string relationshipName = values[2];
                    string relationshipDescription = values[3];
                    string relationshipIsShared = values[4];
                    // The optional sixth part is passed to the repository only in the
                    // shared-relationship overload below.
                    string sortOrder = values.Length > 5 ? values[5] : null;
                    Item targetItem = db.GetItem(ID.Parse(targetItemId));

                    if (targetItem != null)
                    {
                        CatalogClassTypes targetClassType;
                        string targetCatalogName = targetItem.Fields["catalogName"].Value;
                        string targetItemName = targetItem.Name;
                        
                        // Only the exact string "Category" selects the category class; any other
                        // value is treated as a product.
                        if (targetItemType == "Category")
                        {
                            targetClassType = CatalogClassTypes.CategoryClass;
                        }
                        else
                        {
                            targetClassType = CatalogClassTypes.ProductClass;
                        }

                        // A fresh Guid is generated for each relationship; after a successful
                        // create it is also passed to CatalogUtility.AddToExternalIdCache.
                        Guid relationshipId = Guid.NewGuid();
                        bool isSharedRelationship = false;

                        // A relationship counts as shared only when this part equals "true",
                        // ignoring case; an empty value or anything else means not shared.
                        if (!string.IsNullOrWhiteSpace(relationshipIsShared) && relationshipIsShared.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            isSharedRelationship = true;
                        }

                        if (!isSharedRelationship)
                        {
                            returnVal = repository.CreateCatalogRelationship(sourceCatalogName, targetCatalogName, sourceItemName, targetItemName, sourceClassType, targetClassType, relationshipName, relationshipDescription, relationshipId);
                        }
                        else
                        {                            
                            string newExternalId;
                            // The shared overload also takes the sort order and returns a new
                            // external ID through its out parameter, which this method does not
                            // use.
                            returnVal = repository.CreateCatalogRelationship(sourceCatalogName, targetCatalogName, sourceItemName, targetItemName, sourceClassType, targetClassType, relationshipName, relationshipDescription, relationshipId, null, sortOrder, null, null, out newExternalId);
                        }

                        // After each successful create, only the source item is removed from the
                        // Sitecore caches and queued for reindexing.
                        if (returnVal)
                        {
                            var id = ID.Parse(sourceItemId);
                            CatalogUtility.AddToExternalIdCache(relationshipId, true);
                            CommerceUtility.RemoveItemFromSitecoreCaches(id, db.Name);
                            commerceSearchManager.AddToIndexingQueue(id, db);
                        }
                    }
                }
            }

            // This holds the result of the last repository call made, and it is true when no entry
            // reached the repository.
            return returnVal;
        }

        /// <summary>
        /// Deletes the relationship for an item.
        /// </summary>
        /// <param name="sourceClassType">A CatalogClassType that specifies the source item. Valid info is CatalogClassTypes.Catalog, CatalogClassTypes.Category, and CatalogClassTypes.Product</param>
        /// <param name="sourceItemId">The source item id.</param>
        /// <param name="deletedRelationshipsDelimitedList">The deleted relationships delimited list.</param>
        /// <param name="messages">The messages.</param>
        /// <returns>
        /// True if the relationship was successfuly deleted, otherwise false.
        /// </returns>
        protected bool DeleteCatalogRelationshipsForItem(CatalogClassTypes sourceClassType, string sourceItemId, string deletedRelationshipsDelimitedList, List<string> messages)
        {
            Assert.IsNotNullOrEmpty(sourceItemId, "sourceItemId");
            Assert.IsNotNullOrEmpty(deletedRelationshipsDelimitedList, "addedRelationshipsDelimitedList");

            ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            // Entries use the same '|' and ';' separators with four parts:
            // targetId;targetType;relationshipName;isShared. Entries with fewer parts are skipped.
            string[] idArray = deletedRelationshipsDelimitedList.Split('|');

            ICommerceSearchManager commerceSearchManager = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();

            Database db = global::Sitecore.Context.ContentDatabase;
            Item sourceItem = db.GetItem(sourceItemId);
            string sourceCatalogName = sourceItem.Fields["catalogName"].Value; 
            bool returnVal = true;

            string sourceItemName = sourceItem.Name; 

            foreach (string deletedRelationship in idArray)
            {
                string[] values = deletedRelationship.Split(';');

                if (values.Length >= 4)
                {
                    string targetItemId = values[0];
                    string targetItemType = values[1];
                    string relationshipName = values[2];
                    string relationshipIsShared = values[3];

                    Item targetItem = db.GetItem(ID.Parse(targetItemId));

                    if (targetItem != null)
                    {
                        CatalogClassTypes targetClassType;
                        string targetCatalogName = targetItem.Fields["catalogName"].Value;
                        string targetItemName = targetItem.Name;
                        
                        // Matches the create path: only the exact string "Category" maps to the
                        // category class.
                        if (targetItemType == "Category")
                        {
                            targetClassType = CatalogClassTypes.CategoryClass;
                        }
                        else
                        {
                            targetClassType = CatalogClassTypes.ProductClass;
                        }

                        try
                        {
                            bool isSharedRelationship = false;

                            if (!string.IsNullOrWhiteSpace(relationshipIsShared) && relationshipIsShared.Equals("true", StringComparison.OrdinalIgnoreCase))
                            {
                                isSharedRelationship = true;
                            }

                            if (!isSharedRelationship)
                            {
                                returnVal = repository.DeleteCatalogRelationship(sourceCatalogName, targetCatalogName, sourceItemName, targetItemName, sourceClassType, targetClassType, relationshipName, false);
                            }
                            else
                            {
                                // Shared and unshared relationships go through the same repository
                                // call, differing only in its final boolean argument.
                                returnVal = repository.DeleteCatalogRelationship(sourceCatalogName, targetCatalogName, sourceItemName, targetItemName, sourceClassType, targetClassType, relationshipName, true);
                            }

                            // A successful delete refreshes the source item's caches and index
                            // entry, as in CreateCatalogRelationshipsForItem.
                            if (returnVal)
                            {
                                CommerceUtility.RemoveItemFromSitecoreCaches(ID.Parse(sourceItemId), db.Name);
                                commerceSearchManager.AddToIndexingQueue(ID.Parse(sourceItemId), db);
                            }
                        }
                        catch (CatalogRemoveException cre)
                        {
                            // Only CatalogRemoveException is caught here; it marks the result
                            // false, adds a user message, and lets the loop continue with the next
                            // entry. Other exceptions propagate.
                            returnVal = false;
                            string msg = Translate.Text("The relationship '{0}' for target item '{1}' could not be deleted. {2} Please refresh the page.");
                            // Placeholder {0} is the relationship name, {1} is the target item's
                            // name, and {2} is the repository's exception message. The messages
                            // list must be non-null when this runs.
                            msg = string.Format(CultureInfo.CurrentCulture, msg, relationshipName, targetItemName, cre.Message);
                            messages.Add(msg);
                        }
                    }
                }
            }

            // As in the create method, this reflects the last entry that reached the repository,
            // including a false set by the catch block.
            return returnVal;
        }

        /// <summary>
        /// Changes only the description of an existing relationship stored in the source item's
        /// RelationshipList field; no catalog repository call is made.
        /// </summary>
        protected void UpdateRelationship(Item sourceItem, string targetItemId, string relationshipName, string description)
        {
            // Guid.Parse throws if targetItemId is not a Guid. Matching requires both the target
            // external ID and the exact relationship name.
            var relationshipInfo = ((RelationshipField)sourceItem.Fields[CommerceConstants.KnownFieldIds.RelationshipList]).GetRelationships().Where(r => Guid.Parse(targetItemId).Equals(r.ToItemExternalId)).Where(r => r.RelationshipName == relationshipName);

            if (relationshipInfo.Any())
            {
                // The edit session is opened only when a match exists, and only the first match
                // gets the new description.
                sourceItem.Editing.BeginEdit();
                relationshipInfo.First().RelationshipDescription = description;
                sourceItem.Editing.EndEdit();
            }
        }

        /// <summary>
        /// Updates the relationship for an item.
        /// </summary>
        /// <param name="catalogClassTypes">A CatalogClassType that specifies the source item. Valid info is CatalogClassTypes.Catalog, CatalogClassTypes.Category, and CatalogClassTypes.Product</param>
        /// <param name="sourceItem">The source item.</param>
        /// <param name="editedRelationshipDelimitedList">The edited relationship delimited list.</param>
        /// <returns>
        /// True if the relationships were updated, otherwise false.
        /// </returns>
        protected bool UpdateRelationshipsForItem(CatalogClassTypes catalogClassTypes, Item sourceItem, string editedRelationshipDelimitedList)
        {
            Assert.IsNotNull(sourceItem, "sourceItem");

            if (!string.IsNullOrWhiteSpace(editedRelationshipDelimitedList))
            {
                // Entries have the form targetId;targetType;relationshipName;description. Entries
                // with fewer than four parts are skipped.
                string[] idArray = editedRelationshipDelimitedList.Split('|');

                foreach (string editedRelationship in idArray)
                {
                    string[] values = editedRelationship.Split(';');

                    if (values.Length >= 4)
                    {
                        string targetItemId = values[0];
                        string targetItemType = values[1];
                        string relationshipName = values[2];
                        string relationshipDescription = values[3];

                        if (sourceItem != null)
                        {
                            this.UpdateRelationship(sourceItem, targetItemId, relationshipName, relationshipDescription);
                        }
                    }
                }
                // Returns true whenever the list is non-empty, even if no entry matched an
                // existing relationship; false means the list was empty or whitespace.
                return true;
            }
            return false;
        }
    }
}
