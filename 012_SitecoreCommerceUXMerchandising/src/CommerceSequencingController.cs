using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Commerce.UX.Merchandising.Models;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// Controller actions that handle sequencing/ranking information for Commerce Server static catalogs.
	/// </summary>
	public class CommerceSequencingController : BaseController
	{
		/// <summary>
		/// This form field carries the ID of the Sitecore item whose children or relations are
		/// ranked.
		/// </summary>
		private const string ParentIDKey = "id";

		/// <summary>
		/// The actioin to get all the Category information by a given parent item.
		/// </summary>
		/// <returns>The JSON result to give back to the front end.</returns>
		public JsonResult Categories()
		{
			Item item = GetSitecoreItemFromParentID();
			ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

			if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate))
			{
				// The catalog's root category is cast to StaticCategory, and its child categories
				// are read from that root.
				CatalogItemsDataSet.CatalogItemsDataTable itemsDataTable = ((StaticCategory)repository.GetCatalog(item["CatalogName"]).GetRootCategory()).ChildCategories.DataSet.CatalogItems;
				return this.GetRanksFromCatalogItem(itemsDataTable);
			}
			else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
			{
				// The final true argument is passed the same way in every lookup in this
				// controller.
				Category category = repository.GetCategory(item["CatalogName"], item.Name, null, true);
				return this.GetRanksFromCatalogItem(category.ChildCategories.DataSet.CatalogItems);
			}

			return this.EmptyListResponse();
		}

		/// <summary>
		/// The actioin to get all the Product information by a given parent item.
		/// </summary>
		/// <returns>The JSON result to give back to the front end.</returns>
		public JsonResult Products()
		{
			Item item = GetSitecoreItemFromParentID();

			if (item != null)
			{
				ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

				if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate))
				{
					// At catalog level, products are read from the root category's child products.
					CatalogItemsDataSet.CatalogItemsDataTable itemsDataTable = ((StaticCategory)repository.GetCatalog(item["CatalogName"]).GetRootCategory()).ChildProducts.DataSet.CatalogItems;
					return this.GetRanksFromCatalogItem(itemsDataTable);
				}
				else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
				{
					Category category = repository.GetCategory(item["CatalogName"], item.Name, null, true);
					return this.GetRanksFromCatalogItem(category.ChildProducts.DataSet.CatalogItems);
				}
			}

			return this.EmptyListResponse();
		}

		/// <summary>
		/// The actioin to get all the Variant information by a given parent item.
		/// </summary>
		/// <returns>The JSON result to give back to the front end.</returns>
		public JsonResult Variants()
		{
			Item item = GetSitecoreItemFromParentID();

			if (item != null)
			{
				// The cast requires the item to be a product family. Any other product type throws
				// InvalidCastException.
				ProductFamily product = (ProductFamily)CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetProduct(item["CatalogName"], item.Name, null, true);
				return this.GetRanksFromCatalogItem(product.Variants.DataSet.CatalogItems);
			}

			return this.EmptyListResponse();
		}

		/// <summary>
		/// The actioin to get all the Relationship information by a given parent item.
		/// </summary>
		/// <returns>The JSON result to give back to the front end.</returns>
		public JsonResult Relationships()
		{
			Item item = GetSitecoreItemFromParentID();
			if (item != null)
			{
				ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
				// Reads use the request user's language so that related item data is localized.
				// The update actions load with a null language.
				string userLanguage = BusinessController.GetRequestUserLanguage();

				// Only categories and products carry relationships. A catalog item falls through
				// to the empty response.
				if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
				{
					Category category = repository.GetCategory(item["CatalogName"], item.Name, userLanguage, true);
					return this.GetRanksFromRelationshipCollections(category.RelatedCategories, category.RelatedProducts);
				}
				else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
				{
					Product product = repository.GetProduct(item["CatalogName"], item.Name, userLanguage, true);
					return this.GetRanksFromRelationshipCollections(product.RelatedCategories, product.RelatedProducts);
				}
			}

			return this.EmptyListResponse();
		}

		/// <summary>
		/// The actioin to update the Category ranks.
		/// </summary>
		/// <param name="collection">The form collection from the front end.</param>
		/// <returns>A JSON result to transfer back to the front end.</returns>
		public JsonResult UpdateCategoryRank(FormCollection collection)
		{
			Item item = GetSitecoreItemFromParentID(collection);
			List<CommerceRankItem> items = GetItemFromCollection(collection);

			ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

			if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate))
			{
				StaticCategory catalog = (StaticCategory)repository.GetCatalog(item["CatalogName"]).GetRootCategory();
				UpdateCategoryRank(items, catalog);
				// The save runs once, after every submitted rank has been applied to the root
				// category.
				catalog.Save();
			}
			else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
			{
				Category category = repository.GetCategory(item["CatalogName"], item.Name, null, true);
				UpdateCategoryRank(items, category);
				// The save runs once, after every submitted rank has been applied to the category.
				category.Save();
			}

			return this.Json(this.EmptyListResponse());
		}

		/// <summary>
		/// The actioin to update the Product ranks.
		/// </summary>
		/// <param name="collection">The form collection from the front end.</param>
		/// <returns>A JSON result to transfer back to the front end.</returns>
		public JsonResult UpdateProductRank(FormCollection collection)
		{
			Item item = GetSitecoreItemFromParentID(collection);
			List<CommerceRankItem> items = GetItemFromCollection(collection);

			ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();

			if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate))
			{
				StaticCategory catalog = (StaticCategory)repository.GetCatalog(item["CatalogName"]).GetRootCategory();
				UpdateProductRank(items, catalog);
				catalog.Save();
			}
			else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
			{
				Category category = repository.GetCategory(item["CatalogName"], item.Name, null, true);
				UpdateProductRank(items, category);
				category.Save();
			}

			return this.Json(this.EmptyListResponse());
		}

		/// <summary>
		/// The actioin to update the Relationship ranks.
		/// </summary>
		/// <param name="collection">The form collection from the front end.</param>
		/// <returns>A JSON result to transfer back to the front end.</returns>
		public JsonResult UpdateRelationshipRank(FormCollection collection)
		{
			Item item = GetSitecoreItemFromParentID(collection);
			List<CommerceRankItem> items = GetItemFromCollection(collection);

			ICatalogRepository repository = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
			if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceCategoryTemplate))
			{
				Category category = repository.GetCategory(item["CatalogName"], item.Name, null, true);
				UpdateRelationshipRanks(category.RelatedCategories, category.RelatedProducts, items);
				// Related categories and related products are ranked together from one submitted
				// list, then saved in a single call.
				category.Save();
			}
			else if (CatalogUtility.IsItemDerivedFromCommerceTemplate(item, CommerceConstants.KnownTemplateIds.CommerceProductTemplate))
			{
				Product product = repository.GetProduct(item["CatalogName"], item.Name, null, true);
				UpdateRelationshipRanks(product.RelatedCategories, product.RelatedProducts, items);
				product.Save();
			}

			return this.Json(this.EmptyListResponse());
		}

		/// <summary>
		/// The actioin to update the Variant ranks.
		/// </summary>
		/// <param name="collection">The form collection from the front end.</param>
		/// <returns>A JSON result to transfer back to the front end.</returns>
		public JsonResult UpdateVariantRank(FormCollection collection)
		{
			Item item = GetSitecoreItemFromParentID(collection);
			List<CommerceRankItem> items = GetItemFromCollection(collection);

			Product product = CommerceTypeLoader.CreateInstance<ICatalogRepository>().GetProduct(item["CatalogName"], item.Name, null, true);
			// The same product object is saved below, so variant ranks set through this cast are
			// persisted by product.Save.
			ProductFamily productFamily = (ProductFamily)product;
			foreach (CommerceRankItem commerceItem in items)
			{
				// Single quotes are doubled for the DataTable filter syntax, so O'Neil becomes
				// 'O''Neil'. Indexing [0] throws when no variant matches, and the save below is
				// then never reached.
				string filter = "VariantID='" + commerceItem.VariantID.Replace("'", "''") + "'";
				((CatalogItemsDataSet.CatalogItem)productFamily.Variants.DataSet.CatalogItems.Select(filter)[0]).Rank = commerceItem.Rank;
			}

			// This is one save after all variant ranks are set in memory. A failure on any item
			// means none of the new ranks are stored.
			product.Save();
			return this.Json(this.EmptyListResponse());
		}

		/// <summary>
		/// A help method that can convert a string into a Sitecore Item
		/// </summary>
		/// <param name="parentID">The ID whose format is a Guid without brackets.</param>
		/// <returns>A Sitecore Item</returns>
		private static Item GetSitecoreItemFromParentID(string parentID)
		{
			// Throws when the request has no "id" value. An ID that matches no item returns null
			// instead.
			Assert.ArgumentNotNull(parentID, "Parent ID needs to be specified");
			// Items are resolved from the content database, not the context database.
			return Sitecore.Context.ContentDatabase.GetItem(parentID);
		}

		/// <summary>
		/// Update the Category's rank.
		/// </summary>
		/// <param name="items">A list of <c>CommerceRankItem</c>Which contains the information about the categories</param>
		/// <param name="category">The category to update.</param>
		private static void UpdateCategoryRank(List<CommerceRankItem> items, Category category)
		{
			foreach (CommerceRankItem commerceItem in items)
			{
				// Quotes are doubled as in a DataTable filter literal. First() throws when no
				// child category has this name, which aborts the request before the caller saves.
				string filter = "CategoryName='" + commerceItem.CategoryName.Replace("'", "''") + "' ";
				category.ChildCategories.DataSet.CatalogItems.Select(filter).Cast<CatalogItemsDataSet.CatalogItem>().First().Rank = commerceItem.Rank;
			}
		}

		/// <summary>
		/// A help method that gets the parent ID from <c>HttpContext</c>.
		/// </summary>
		/// <returns><c>Sitecore.Data.Items.Item</c></returns>
		private static Item GetSitecoreItemFromParentID()
		{
			// This reads the ID from the current request's form values, for the read actions that
			// take no parameters.
			return GetSitecoreItemFromParentID(Sitecore.Web.WebUtil.GetFormValue(ParentIDKey));
		}

		/// <summary>
		/// A help method that gets the parent ID from a <but>FormCollection</but>
		/// </summary>
		/// <param name="collection">The collection to extract the informaiton from.</param>
		/// <returns><c>Sitecore.Data.Items.Item</c></returns>
		private static Item GetSitecoreItemFromParentID(FormCollection collection)
		{
			return GetSitecoreItemFromParentID(collection[ParentIDKey]);
		}

		/// <summary>
		/// A help method that gets update rank information from a <but>FormCollection</but>
		/// </summary>
		/// <param name="collection">The collection to extract the informaiton from.</param>
		/// <returns>A list of <c>CommerceRankItem</c></returns>
		private List<CommerceRankItem> GetItemFromCollection(FormCollection collection)
		{
			string commerceItems = collection["updatedItems"];
			List<CommerceRankItem> items = new List<CommerceRankItem>();
			// An empty or whitespace field gives an empty list, so the update actions save without
			// changing any rank.
			if (!string.IsNullOrWhiteSpace(commerceItems))
			{
				// The updatedItems field holds one JSON object per item, separated by '|', for
				// example {"Rank":1,...}|{"Rank":2,...}.
				string[] itemsArray = commerceItems.Split(new[] { '|' });
				JavaScriptSerializer serializer = new JavaScriptSerializer();
				foreach (string itemString in itemsArray)
				{
					items.Add(serializer.Deserialize<CommerceRankItem>(itemString));
				}
			}

			return items;
		}

		/// <summary>
		/// A help method that converts <c>CatalogItemsDataSet.CatalogItemsDataTable</c> to <c>JsonResult</c>.
		/// </summary>
		/// <param name="items">The catalog items from Commerce Server.</param>
		/// <returns>A <c>JsonResult</c> to give back to the front end.</returns>
		private JsonResult GetRanksFromCatalogItem(CatalogItemsDataSet.CatalogItemsDataTable items)
		{
			List<CommerceRankItem> rankItems = new List<CommerceRankItem>();
			Database database = Sitecore.Context.ContentDatabase;
			int counter = 1;
			bool needsDefaultRanking = false;
			if (items != null && items.Count > 0)
			{
				// Only the first row decides whether default ranking applies. A rank of 0 on that
				// row means no order has been set, and then every row is renumbered, not just the
				// unranked ones.
				if (items[0].Rank == 0)
				{
					needsDefaultRanking = true;
				}
			}

			// The language is resolved once and used for every item lookup below.
			var language = Sitecore.Data.Managers.LanguageManager.GetLanguage(BusinessController.GetRequestUserLanguage());
			foreach (CatalogItemsDataSet.CatalogItem item in items)
			{
				// The external ID is formatted as a braced GUID ("B" format) to look up the
				// matching Sitecore item in the request user's language.
				CommerceRankItem rankItem = new CommerceRankItem(database.GetItem(item.ExternalId.ToString("B"), language));
				if (!needsDefaultRanking)
				{
					rankItem.Rank = item.Rank;
				}
				else
				{
					// Default ranks are assigned 1..n in the order the table returns its rows, so
					// three unranked items get 1, 2 and 3.
					rankItem.Rank = counter;
					// Marked dirty because these ranks exist only in the response until the front
					// end sends them back through an update action.
					rankItem.IsDirty = true;
					counter++;
				}

				rankItems.Add(rankItem);
			}

			QueryResponse response = new QueryResponse(rankItems.ToArray(), rankItems.Count);
			return this.Json(response);
		}

		private void UpdateProductRank(List<CommerceRankItem> items, Category category)
		{
			foreach (CommerceRankItem commerceItem in items)
			{
				// This uses the same quote escaping as the category filter. First() throws for an
				// unknown product ID, so no ranks from this request are saved.
				string filter = "ProductID='" + commerceItem.ProductID.Replace("'", "''") + "'";
				category.ChildProducts.DataSet.CatalogItems.Select(filter).Cast<CatalogItemsDataSet.CatalogItem>().First().Rank = commerceItem.Rank;
			}
		}

		/// <summary>
		/// A help method that converts <c>CatalogItemsDataSet.CatalogItemsDataTable</c> to <c>JsonResult</c>.
		/// </summary>
		/// <param name="catalogRelationshipsDataSet1">The catalog relationshps from Commerce Server.</param>
		/// <param name="catalogRelationshipsDataSet2">Another catalog relationshps from Commerce Server.</param>
		/// <returns>A <c>JsonResult</c> object to be transfered back to the front end.</returns>
		private JsonResult GetRanksFromRelationshipCollections(CatalogRelationshipsDataSet catalogRelationshipsDataSet1, CatalogRelationshipsDataSet catalogRelationshipsDataSet2)
		{
			List<CommerceRankItem> rankItems = new List<CommerceRankItem>();
			// Related categories are added before related products, but the sort below sets the
			// final order.
			foreach (CatalogRelationshipsDataSet.CatalogRelationship relationship in catalogRelationshipsDataSet1.CatalogRelationships)
			{
				rankItems.Add(new CommerceRankItem(relationship));
			}

			foreach (CatalogRelationshipsDataSet.CatalogRelationship relationship in catalogRelationshipsDataSet2.CatalogRelationships)
			{
				rankItems.Add(new CommerceRankItem(relationship));
			}

			CommerceRelationshipComparer comparer = new CommerceRelationshipComparer();
			rankItems.Sort(comparer);
			// The zero check runs after sorting, so it tests the first item in comparer order.
			// Renumbering then follows that sorted order, giving 1..n. These items are not marked
			// dirty.
			if (rankItems != null && rankItems.Count > 0)
			{
				if (rankItems[0].Rank == 0)
				{
					for (int i = 0; i < rankItems.Count; i++)
					{
						rankItems[i].Rank = i + 1;
					}
				}
			}

			QueryResponse response = new QueryResponse(rankItems.ToArray(), rankItems.Count);
			return this.Json(response);
		}

		private JsonResult EmptyListResponse()
		{
			// The null arrays and a total of 0 are what the front end receives when the item type
			// is not supported or the item is missing.
			QueryResponse response = new QueryResponse(null, null, 0);
			return this.Json(response);
		}
	}
}
