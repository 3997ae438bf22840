/*
 * Serves JSON endpoints that create, list, read, delete and update Commerce Server inventory
 * catalogs (stock locations), and that link product catalogs to them. Every public action first
 * calls AssertInventoryAuthorization, which throws a Sitecore SecurityException unless the user
 * holds one of the two roles below or is an administrator. Reads run named Commerce Connect
 * pipelines. Writes go through CommerceInventoryServiceProvider: Create uses a new instance, and
 * the other writes use the shared static one. Update saves the location's properties first and
 * only then reconciles product catalog associations, by diffing a pipe-delimited list against the
 * current associations.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines;
  using Sitecore.Commerce.Connect.CommerceServer.Pipelines;
  using Sitecore.Commerce.Entities;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Web;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Web.Mvc;
  using System.Web.Script.Serialization;

  /// <summary>
  /// Defines the CommerceInventoryController class.
  /// </summary>
  public class CommerceInventoryController : BaseController
  {
        /// <summary>
        /// The active inventory service provider
        /// </summary>
        private static CommerceInventoryServiceProvider _serviceProvider = new CommerceInventoryServiceProvider();

        /// <summary>
        /// Inventory Administrator Role "name"
        /// </summary>
        public const string InventoryAdministratorRoleName = @"sitecore\Commerce Inventory Administrator";

        /// <summary>
        /// Commerce Administrator Role "name"
        /// </summary>
        public const string CommerceAdministratorRoleName = @"sitecore\Commerce Administrator";

        /// <summary>
        /// Creates a commerce inventory catalog.
        /// </summary>
        /// <returns>The create result</returns>
        [HttpPost]
        public JsonResult Create(FormCollection collection)
        {
            // Runs before validation, so an unauthorized caller gets a SecurityException rather
            // than validation messages.
            this.AssertInventoryAuthorization();

            // When validation reports any error, nothing is saved and the client gets an object
            // with status "failed" and the message list.
            var errors = ValidationHelper.ValidateInventoryCatalog(collection);
            if (errors != null && errors.Count > 0)
            {
                var failedResult = new { status = "failed", messages = errors };
                return this.Json(failedResult);
            }

            var provider = new CommerceInventoryServiceProvider();
            var location = new CommerceStockLocation();

            // Every posted form key is copied as-is into the new location's properties, with the
            // raw string value from the form. Form field names must therefore match stock location
            // property names.
            foreach (var key in collection.Keys)
            {
                location.Properties.Add((string)key, collection[(string)key]);
            }

            var request = new CreateStockLocationRequest(location);
            var result = provider.CreateStockLocation(request);
            // On failure the provider's system messages are reduced to their text and returned
            // with status "failed". On success the response is the bare string "success".
            if (!result.Success)
            {
                var failedResult = new { status = "failed", messages = result.SystemMessages.Select(msg => msg.Message) };
                return this.Json(failedResult);
            }

            return this.Json("success");
        }

        /// <summary>
        /// Gets the inventory catalog information for the content tree
        /// </summary>
        /// <returns>A collection of inventory catalogs.</returns>
        public JsonResult GetInventoryCatalogs()
        {
            this.AssertInventoryAuthorization();

            // No search criteria are set on the request, so the pipeline's defaults decide which
            // locations are returned.
            var request = new SearchStockLocationsRequest();

            var result = PipelineUtility.RunCommerceConnectPipeline<SearchStockLocationsRequest, SearchStockLocationsResult>("commerce.inventory.searchStockLocations", request);

            // A fixed content item supplies one shared icon for every row. If that item is missing
            // from the content database, the icon stays an empty string.
            var catalog = Sitecore.Context.ContentDatabase.GetItem("{747AB891-FF72-43EB-8AF3-31D423C4D4A7}");

            string inventoryCatalogIcon = string.Empty;
            if (catalog != null)
            {
                inventoryCatalogIcon = catalog.Fields["ToolsIcon"].Value;
            }

            // Creation dates are formatted with the short date pattern "d" of the request user's
            // language. A location with no creation date gets an empty string.
            var requestedLanguage = BusinessController.GetRequestUserLanguage();
            CultureInfo currentCulture = CultureInfo.GetCultureInfo(requestedLanguage);

            // Both itemId and name carry the inventory catalog name, so later calls (such as
            // GetInventoryCatalogProperties) identify a catalog by its name. TotalRecords.Value
            // throws if the pipeline leaves the total null.
            var response = new Models.QueryResponse(
                result.Locations.Select(
                       inventoryCatalog => new
                       {
                           itemId = inventoryCatalog.InventoryCatalogName,
                           name = inventoryCatalog.InventoryCatalogName,
                           __icon = inventoryCatalogIcon,
                           createdDate = inventoryCatalog.DateCreated.HasValue ? inventoryCatalog.DateCreated.Value.ToString("d", currentCulture) : string.Empty,
                           description = inventoryCatalog.InventoryCatalogDescription
                       }).ToArray(),
                result.TotalRecords.Value);
            return this.Json(response);
        }

        /// <summary>
        /// Gets a specific inventory catalog as a name/value pair collection.
        /// </summary>
        /// <returns>A collection of inventory catalog properties.</returns>
        public JsonResult GetInventoryCatalogProperties()
        {
            this.AssertInventoryAuthorization();

            // The itemId form value is the catalog name, as emitted by GetInventoryCatalogs.
            var catalogName = WebUtil.GetFormValue("itemId");

            if (!string.IsNullOrWhiteSpace(catalogName))
            {
                var request = new GetStockLocationRequest();
                request.Location = catalogName;

                var result = PipelineUtility.RunCommerceConnectPipeline<GetStockLocationRequest, GetStockLocationResult>("commerce.inventory.getStockLocation", request);

                if (result != null && result.Location != null)
                {
                    var catalog = result.Location;

                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    // Each property becomes a string: a null value becomes an empty string, a
                    // DateTime goes through InventoryHelper.FormatSitecoreDateTime, and anything
                    // else uses ToString. Dictionary.Add throws if two properties share a key.
                    foreach (PropertyItem stockLocationProperty in catalog.Properties)
                    {
                        if (stockLocationProperty.Value == null)
                        {
                            properties.Add(stockLocationProperty.Key, string.Empty);
                        }
                        else if (stockLocationProperty.Value.GetType() == typeof(DateTime))
                        {
                            var dt = InventoryHelper.FormatSitecoreDateTime((DateTime?)stockLocationProperty.Value);
                            properties.Add(stockLocationProperty.Key, dt);
                        }
                        else
                        {
                            properties.Add(stockLocationProperty.Key, stockLocationProperty.Value.ToString());
                        }
                    }

                    // The dictionary is serialized to a JSON string and then passed to Json, so
                    // the client receives a JSON-encoded string that it must parse a second time.
                    var propertiesJson = new JavaScriptSerializer().Serialize(properties);
                    return this.Json(propertiesJson);
                }
            }

            // A blank name or a location that cannot be found yields an empty QueryResponse rather
            // than an error.
            var response = new Models.QueryResponse();
            return this.Json(response);
        }

        /// <summary>
        /// Delete inventory catalogs
        /// </summary>
        /// <returns>The delete result</returns>
        public JsonResult DeleteInventoryCatalogs()
        {
            AssertInventoryAuthorization();

            // Names to delete arrive pipe-separated in the form field deletedInventoryCatalogs. A
            // blank value deletes nothing and returns "success".
            string deletedInventoryCatalogsDelimited = WebUtil.GetFormValue("deletedInventoryCatalogs");
            List<string> errors = new List<string>();
            if (!string.IsNullOrWhiteSpace(deletedInventoryCatalogsDelimited))
            {
                // Each name is handled on its own, so one failure does not stop the rest. For
                // example, "Default|North" records an error for Default and still attempts to
                // delete North.
                var deletedInventoryCatalogs = deletedInventoryCatalogsDelimited.Split('|');

                foreach (var stockLocation in deletedInventoryCatalogs)
                {
                    // The protected name is matched exactly and case-sensitively, so "default" is
                    // sent to the provider like any other name.
                    if (stockLocation == "Default")
                    {
                        errors.Add(Translate.Text("The default inventory catalog cannot be deleted."));
                    }
                    else
                    {
                        var request = new Connect.CommerceServer.Inventory.Pipelines.DeleteStockLocationRequest { Location = stockLocation };

                        var result = _serviceProvider.DeleteStockLocation(request);
                        if (!result.Success)
                        {
                            var error = Translate.Text("Delete of {0} inventory catalog failed.", stockLocation);
                            errors.Add(error);
                        }
                    }
                }
            }

            // If any error was recorded, the response is an object with a messages array and no
            // status field, even when some deletions succeeded. Otherwise it is the string
            // "success".
            if (errors.Count > 0)
            {
                var result = new { messages = errors.ToArray() };
                return this.Json(result);
            }

            return this.Json("success");
        }

        /// <summary>
        /// Updates the product catalog associations to an inventory location.
        /// </summary>
        /// <param name="inventoryCatalogName">
        /// The inventory catalog name.
        /// </param>
        /// <param name="updatedAssociationsDelimited">
        /// The list of updated associations.
        /// </param>
        public void UpdateAssociatedProductCatalogs(string inventoryCatalogName, string updatedAssociationsDelimited)
        {
            this.AssertInventoryAuthorization();
            // A blank inventory catalog name makes this a no-op. Otherwise
            // updatedAssociationsDelimited must not be null, because it is split directly.
            if (!string.IsNullOrWhiteSpace(inventoryCatalogName))
            {
                var updatedAssociations = updatedAssociationsDelimited.Split('|');

                var associatedCatalogs = this.GetAssociatedCatalogs(inventoryCatalogName);

                // Diff example: current associations {A, B} and a posted "B|C" give new = [C] and
                // removed = [A]; B is left alone. An empty posted string splits into one empty
                // entry, which CreateProductCatalogAssociation skips as blank, so every current
                // association is removed.
                var newAssociations = updatedAssociations.Where(catalog => !associatedCatalogs.Contains(catalog)).ToList();
                var removedAssociations = associatedCatalogs.Where(catalog => !updatedAssociations.Contains(catalog)).ToList();

                // Additions run before removals, and each change is a separate provider call made
                // in list order.
                newAssociations.ForEach(catalog => this.CreateProductCatalogAssociation(inventoryCatalogName, catalog));
                removedAssociations.ForEach(catalog => this.RemoveProductCatalogAssociation(inventoryCatalogName, catalog));
            }
        }

        /// <summary>
        /// Updates an inventory catalog.
        /// </summary>
        /// <param name="collection">The collection of field/values to set</param>
        /// <returns>The update result.</returns>
        [HttpPost]
        public virtual ActionResult Update(FormCollection collection)
        {
            this.AssertInventoryAuthorization();

            var errors = ValidationHelper.ValidateInventoryCatalog(collection);
            if (errors != null && errors.Count > 0)
            {
                var failedResult = new { status = "failed", messages = errors };
                return this.Json(failedResult);
            }

            var model = new CommerceStockLocation();

            // As in Create, every form key becomes a location property, including
            // associatedCatalogs, which is also used after the save.
            foreach (var key in collection.Keys)
            {
                model.Properties.Add((string)key, collection[(string)key]);
            }

            // Any exception from the update or from the association changes is caught, and its
            // message is returned as plain text content. Successes and exceptions return Content,
            // while provider failures return Json.
            try
            {
                var request = new UpdateStockLocationRequest(model);

                var updateResult = _serviceProvider.UpdateStockLocation(request);
                // When the property update fails, the association changes are not attempted.
                if (!updateResult.Success)
                {
                    var failedResult = new { status = "failed", messages = updateResult.SystemMessages.Select(msg => msg.Message) };
                    return this.Json(failedResult);
                }

                var catalogName = collection["InventoryCatalogName"];
                var associatedCatalogs = collection["associatedCatalogs"];

                // Associations are reconciled only after the location update succeeds. If this
                // step throws partway, the location update and any earlier association changes
                // have already been applied.
                this.UpdateAssociatedProductCatalogs(catalogName, associatedCatalogs);
            }
            catch (Exception ex)
            {
                return this.Content(ex.Message);
            }

            return this.Content("success");
        }

        /// <summary>
        /// Gets product catalogs associated with for the given inventory catalog.
        /// </summary>
        /// <returns>Dictionary of product catalog information for the inventory catalog</returns>
        public JsonResult GetProductCatalogsForInventory()
        {
            this.AssertInventoryAuthorization();

            // The inventory catalog name comes from the form field "id". When it is empty, only
            // unassociated catalogs are listed.
            string inventoryCatalogName = WebUtil.GetFormValue("id");

            var model = new List<Dictionary<string, object>>();
            if (!string.IsNullOrEmpty(inventoryCatalogName))
            {
                // The associated names are copied into a new list before they are enumerated.
                var associatedCatalogs = new List<string>(this.GetAssociatedCatalogs(inventoryCatalogName));

                foreach (var catalogName in associatedCatalogs)
                {
                    // model.Count() supplies each row's position, so ids run sequentially across
                    // both groups. For example, two associated catalogs get productcatalog_0 and
                    // productcatalog_1, and the first unassociated catalog gets productcatalog_2.
                    model.Add(this.CreateCatalogItem(catalogName, true, model.Count()));
                }
            }

            var unassociatedCatalogsRequest = new GetUnassociatedProductCatalogsRequest();
            var unassociatedCatalogsResult = PipelineUtility.RunCommerceConnectPipeline<GetUnassociatedProductCatalogsRequest, GetUnassociatedProductCatalogsResult>("commerce.inventory.getUnassociatedProductCatalogs", unassociatedCatalogsRequest);
          
            if (unassociatedCatalogsResult != null && unassociatedCatalogsResult.ProductCatalogs != null)
            {
                foreach (var unassociatedCatalog in unassociatedCatalogsResult.ProductCatalogs)
                {
                    // Unassociated catalogs are appended after the associated ones with checked
                    // set to false, so the client shows the current links first.
                    model.Add(this.CreateCatalogItem(unassociatedCatalog, false, model.Count()));
                }
            }

            // The total passed to QueryResponse counts only the unassociated catalogs, not every
            // row in the model, and the middle argument is null.
            var query = new Models.QueryResponse(model.ToArray(), null, (unassociatedCatalogsResult != null && unassociatedCatalogsResult.ProductCatalogs != null) ? unassociatedCatalogsResult.ProductCatalogs.Count : 0);
            return this.Json(query);
        }

        /// <summary>
        /// Asserts that the current user is in Inventory Catalog
        /// </summary>
        /// <exception cref="Sitecore.Exceptions.SecurityException">The current user is not authorized if the user does not exist in the role</exception>
        private void AssertInventoryAuthorization()
        {
            // Access passes if the user is in either role or is an administrator. The role names
            // are the constants declared above.
            if (!Context.User.IsInRole(InventoryAdministratorRoleName) && !Context.User.IsInRole(CommerceAdministratorRoleName) && !Context.User.IsAdministrator)
            {
                throw new Sitecore.Exceptions.SecurityException("The current user is not authorized for inventory catalogs.");
            }
        }

        /// <summary>
        /// Gets a list of associated catalogs the associated to the inventory catalog.
        /// </summary>
        /// <param name="inventoryCatalogName">
        /// The inventory catalog name.
        /// </param>
        /// <returns>A collection of catalog names</returns>
        private IEnumerable<string> GetAssociatedCatalogs(string inventoryCatalogName)
        {
            // Throws for a null or empty name. Both callers check for a blank name before calling
            // this.
            Assert.IsNotNullOrEmpty(inventoryCatalogName, "inventoryCatalogName");

            var request = new GetStockLocationRequest();
            request.Location = inventoryCatalogName;

            var result = PipelineUtility.RunCommerceConnectPipeline<GetStockLocationRequest, GetStockLocationResult>("commerce.inventory.getStockLocation", request);

            // Returns an empty list when the location or its association list is missing, so
            // callers can diff and enumerate without null checks.
            if (result != null && result.Location != null && result.Location.AssociatedProductCatalogs != null)
            {
                return result.Location.AssociatedProductCatalogs;
            }

            return new List<string>();
        }

        /// <summary>
        /// Creates the product catalog association.
        /// </summary>
        /// <param name="inventoryCatalogName">Inventory catalog name.</param>
        /// <param name="catalogName">Catalog name</param>
        private void CreateProductCatalogAssociation(string inventoryCatalogName, string catalogName)
        {
            // Blank names are skipped silently, which drops the empty entry produced by splitting
            // an empty string. The request takes the product catalog name first and the inventory
            // catalog name second.
            if (!string.IsNullOrWhiteSpace(inventoryCatalogName) && !string.IsNullOrWhiteSpace(catalogName))
            {
                var request = new AssociateLocationRequest(catalogName, inventoryCatalogName);
                _serviceProvider.AssociateLocation(request);
            }
        }

        /// <summary>
        /// Removes the product catalog association.
        /// </summary>
        /// <param name="inventoryCatalogName">Inventory catalog name.</param>
        /// <param name="catalogName">Catalog name</param>
        private void RemoveProductCatalogAssociation(string inventoryCatalogName, string catalogName)
        {
            // Uses the same blank-name guard and argument order as
            // CreateProductCatalogAssociation.
            if (!string.IsNullOrWhiteSpace(inventoryCatalogName) && !string.IsNullOrWhiteSpace(catalogName))
            {
                var request = new DisassociateLocationRequest(catalogName, inventoryCatalogName);
                _serviceProvider.DisassociateLocation(request);
            }
        }

        /// <summary>
        /// Creates the catalog item.
        /// </summary>
        /// <param name="catalogName">
        /// The catalog name.
        /// </param>
        /// <param name="isAssociated">
        /// The is associated.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        private Dictionary<string, object> CreateCatalogItem(string catalogName, bool isAssociated, int id)
        {
            // The itemId is positional, not derived from the name, so it changes when the list
            // order changes. The display name is resolved for the requested language, and
            // "checked" marks whether the catalog is currently associated.
            return new Dictionary<string, object>
                   {
                      { "name", catalogName }, 
                      { "itemId", string.Concat("productcatalog_", id) }, 
                      { "_displayname", BaseController.GetCatalogDisplayName(catalogName, this.GetRequestedLanguageName()) }, 
                      { "checked", isAssociated }
                   };
        }
  }
}
