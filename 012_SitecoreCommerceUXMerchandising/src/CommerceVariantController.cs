/*
 * Handles the create, update and inventory-lookup requests posted by the variant forms, and
 * answers every one of them with JSON. Create collects the base fields, adds display-name errors
 * to the same result, checks that the name is unique under the product and only then creates the
 * item. Update rejects a write if the item changed since the client read it, unless the client
 * asks to override. PerformVariantUpdate opens an edit, maps and validates the fields, and commits
 * only when there are no errors, then applies any posted inventory fields.
 * GetInventoryDetailsForVariant flattens stock information into one JSON object.
 */
using Sitecore.Collections;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
using Sitecore.Commerce.UX.Merchandising.Extensions;
using Sitecore.ContentSearch.SearchTypes;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Web;
using CommerceServer.Core.Catalog;
using Sitecore.Data.Items;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// A Commerce Variant controller provides basic support for all varient CRUD operations.
	/// </summary>
	public class CommerceVariantController : BusinessController
	{
		/// <summary>
		/// Create
		/// </summary>
		/// <param name="collection">Posted form fields</param>
		/// <returns>JSON structure that contains data and information related to the validation-of or actual Create-ing</returns>
		[HttpPost]
		public ActionResult Create(FormCollection collection)
		{
			string name;
			ID productId;
			ID preselectedItemId;
			// ExtractBaseCreateFields fills the name and the two IDs. A null result means no error
			// has been found yet; a non-null result already carries errors, and the display-name
			// checks add to it so all errors return together.
			UpdateActionResult result = ExtractBaseCreateFields(out name, out preselectedItemId, out productId);

			// A display name that is blank or longer than 128 characters adds one error. For
			// example, 129 characters gives the "128 characters or fewer" message. The ControlId
			// "__Display-name" ties the message to its form control.
			if (string.IsNullOrWhiteSpace(((NameValueCollection) collection)["__Display name"]))
			{
				if (result == null)
				{
					result = new UpdateActionResult { Status = "failed" };
				}
				result.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name is a required field.") });
			}
			else if (((NameValueCollection) collection)["__Display name"].Length > 128)
			{
				if (result == null)
				{
					result = new UpdateActionResult { Status = "failed" };
				}
				result.Errors.Add(new ValidationError { ControlId = "__Display-name", ErrorMessage = Translate.Text("Display Name must be 128 characters or fewer.") });
			}
			// Any field error returns here, before the search-index lookup and before anything is
			// created.
			if (result != null)
			{
				return this.Json(result);
			}
			if (!this.IsItemUnique(name, productId))
			{
				var uniqueErrorUpdateResult = new UpdateActionResult {Status = "failed"};
				// This error has no ControlId, so it is not attached to a specific control.
				uniqueErrorUpdateResult.Errors.Add(new ValidationError {ErrorMessage = Translate.Text("A variant with that ID already exists.")});
				return this.Json(uniqueErrorUpdateResult);
			}
			return this.CreateItem(collection, name, preselectedItemId, productId);
		}

		/// <summary>
		/// Update an item
		/// </summary>
		/// <param name="collection">Posted form fields</param>
		/// <returns>JSON structure that contains data and information related to the update operation</returns>
		[HttpPost]
		public override JsonResult Update(FormCollection collection)
		{
			// lastModified is the "__Updated" value the client loaded. It is compared to the
			// current field as a plain string.
			var lastModified = ((NameValueCollection)collection)["lastModified"];

			var item = LoadItemBasedOnFormCollection(collection);

			bool overrideChanges;
			// A missing or unparsable overrideChanges counts as false.
			if (!bool.TryParse(((NameValueCollection) collection)["overrideChanges"], out overrideChanges))
			{
				overrideChanges = false;
			}

			// The stored item changed after the client read it and no override was requested, so
			// nothing is written. The status "priorUpdate" lets the UI offer to override.
			if (item.Fields["__Updated"].ToString() != lastModified && !overrideChanges)
			{
				return Json(new UpdateActionResult { Status = "priorUpdate" });
			}

			return this.PerformVariantUpdate(item, collection);

		}

		/// <summary>
		/// Gets inventory information for the variant.
		/// </summary>
		/// <returns>The JSON structure that contains the inventory data for the variant.</returns>
		public ActionResult GetInventoryDetailsForVariant()
		{
			var itemId = WebUtil.GetFormValue("id");
			// Empty content, not an error, is returned for a missing id, missing stock
			// information, a missing item, or a catalog with no inventory catalog.
			if (string.IsNullOrEmpty(itemId))
			{
				return this.Content(string.Empty);
			}
			var stockInformation = InventoryHelper.GetStockInformationForVariant(itemId);
			if (stockInformation == null)
			{
				return this.Content(string.Empty);
			}
			// With no inventory catalog name, the inventory catalog is found from the parent
			// item's "catalogName" field, and the status defaults to InStock.
			if (string.IsNullOrWhiteSpace(stockInformation.InventoryCatalogName))
			{
				var variant = Sitecore.Context.ContentDatabase.GetItem(itemId);
				if (variant == null)
				{
					return this.Content(string.Empty);
				}

				string catalog = variant.Parent.Fields["catalogName"].Value;
				var inventoryCatalog = InventoryHelper.GetInventoryCatalogForCatalog(catalog);
				if (inventoryCatalog == null)
				{
					return this.Content(string.Empty);
				}

				stockInformation.InventoryCatalogName = inventoryCatalog.InventoryCatalogName;
				stockInformation.InventoryStatus = StockStatus.InStock;
			}
			// Property values are converted with the current culture. The two availability dates
			// below are cast to DateTime?.
			var backOrderable = Convert.ToBoolean(stockInformation.Properties["Backorderable"], System.Globalization.CultureInfo.CurrentCulture);
			var preOrderable = Convert.ToBoolean(stockInformation.Properties["Preorderable"], System.Globalization.CultureInfo.CurrentCulture);
			var backOrderLimit = Convert.ToInt32(stockInformation.Properties["BackorderLimit"], System.Globalization.CultureInfo.CurrentCulture);
			var preOrderLimit = Convert.ToInt32(stockInformation.Properties["PreorderLimit"], System.Globalization.CultureInfo.CurrentCulture);
			var backOrderedQuantity = Convert.ToInt32(stockInformation.Properties["BackorderedQuantity"], System.Globalization.CultureInfo.CurrentCulture);
			var preOrderedQuantity = Convert.ToInt32(stockInformation.Properties["PreorderedQuantity"], System.Globalization.CultureInfo.CurrentCulture);
			var preOrderedDate = (DateTime?)stockInformation.Properties["PreorderAvailabilityDate"];
			var backOrderAvailableDate = (DateTime?)stockInformation.Properties["BackorderAvailabilityDate"];
			// LastModified is formatted as yyyyMMdd, or an empty string when it has no value. The
			// other dates go through FormatSitecoreDateTime.
			var result = new
			{
				InventoryCatalogName = stockInformation.InventoryCatalogName,
				InventoryStatus = Enum.GetName(typeof(StockStatus), stockInformation.InventoryStatus),
				BackOrderable = backOrderable,
				PreOrderable = preOrderable,
				OnHandQuantity = stockInformation.OnHandQuantity,
				ExcessOnHandQuantity = stockInformation.ExcessOnHandQuantity,
				ReorderPoint = stockInformation.ReorderPoint,
				TargetQuantity = stockInformation.TargetQuantity,
				BackOrderLimit = backOrderLimit,
				PreOrderLimit = preOrderLimit,
				StockOutThreshold = stockInformation.StockOutThreshold,
				PreOrderAvailabilityDate = InventoryHelper.FormatSitecoreDateTime(preOrderedDate),
				BackOrderAvailabilityDate = InventoryHelper.FormatSitecoreDateTime(backOrderAvailableDate),
				LastRestocked = InventoryHelper.FormatSitecoreDateTime(stockInformation.LastRestocked),
				LastModified = stockInformation.LastModified.HasValue ? stockInformation.LastModified.Value.ToString("yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) : string.Empty,
				UnitOfMeasure = stockInformation.UnitOfMeasure,
				Memo = stockInformation.Memo,
				BackOrderedQuantity = backOrderedQuantity,
				PreOrderedQuantity = preOrderedQuantity
			};

			return this.Json(result);
		}

		protected JsonResult PerformVariantUpdate(Item item, FormCollection collection)
		{
			// The edit opened here is committed by EndEdit only when validation finds no errors.
			item.Editing.BeginEdit();

			this.MapFormCollectionToSitecoreItem(item, collection);
			// Whether inventory is validated and updated depends only on whether the posted form
			// contains inventory properties.
			bool isWithInventory = InventoryHelper.ContainsInventoryProperties(collection);

			var errors = ValidationHelper.ValidateItem(item);
			var validDisplayName = ValidateDisplayName(item, "__Display-name");
			if (validDisplayName != null)
			{
				errors.Add(validDisplayName);
			}

			if (isWithInventory)
			{
				errors.AddRange(ValidationHelper.ValidateInventorySku(collection));
			}

			if (errors.Count == 0)
			{
				item.Editing.EndEdit();
				// The item is reloaded after EndEdit so the status can carry its new "__Updated"
				// value, for example "success|<value>". The client can then send that value as its
				// next lastModified.
				var updatedItem = LoadItemBasedOnFormCollection(collection);
				var status = "success|" + updatedItem.Fields["__Updated"];
				var inventoryUpdateResult = new UpdateActionResult { Status = status };
				if (isWithInventory)
				{
					// The SKU update result replaces the success result. Any inventory error
					// changes the status to "failed", even though the item fields were already
					// committed.
					inventoryUpdateResult = InventoryHelper.UpdateSku(collection);
					if (inventoryUpdateResult.Errors.Any())
					{
						inventoryUpdateResult.Status = "failed";
					}
					else
					{
						inventoryUpdateResult.Status = status;
					}
				}
				return this.Json(inventoryUpdateResult);
			}
			else
			{
				// The item errors and the inventory SKU errors are returned together in one failed
				// result.
				var result = new UpdateActionResult { Status = "failed" };
				result.Errors.AddRange(errors);
				return this.Json(result);
			}

		}

		#region private helpers
		/// <summary>
		/// Determines if an item's name is unique to a product's siblings
		/// </summary>
		/// <param name="name">Item name</param>
		/// <param name="productId">Product ID</param>
		/// <returns>True if the name is unique; false if not.</returns>
		private bool IsItemUnique(string name, ID productId)
		{
			// Finds the product through the search index by ID, type "Product" and the requested
			// language. If the product is not in the index, the name counts as unique.
			var searchIndex = CommerceSearchController.GetSearchIndex();
			var requestedLanguageName = GetRequestedLanguageName();

			using (var searchContext = searchIndex.CreateSearchContext())
			{
				//First query - Get the product item
				var productQuery = searchContext.GetQueryable<CommerceBaseCatalogSearchResultItem>().Where(item => item.CommerceSearchItemType == "Product").Where(item => item.Language == requestedLanguageName).Where(item => item.ItemId == productId);
				if (productQuery.Any())
				{
					//Get the product item
					var product = productQuery.First().GetItem();
					if (product.HasChildren)
					{
						//Second query - search for sibling with the same name
						var children = product.Children.Where(v => v.Name == name);
						if (children != null)
						{
							if (children.Count() > 0)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		#endregion
	}
}
