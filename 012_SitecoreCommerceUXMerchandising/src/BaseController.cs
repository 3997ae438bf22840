namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web.Mvc;
    using CommerceServer.Core.Catalog;
    using global::Sitecore;
    using global::Sitecore.Commerce.Connect.CommerceServer;
    using global::Sitecore.Commerce.Connect.CommerceServer.Catalog;
    using global::Sitecore.Data;
    using global::Sitecore.Data.Items;

    [ValidateAntiForgeryTokenOnAllPosts]
    public class BaseController : Controller
    {
        /// <summary>
        /// Update the relationship ranks.
        /// </summary>
        /// <param name="relatedCategories">The related categories.</param>
        /// <param name="relatedProducts">The related products.</param>
        /// <param name="items">The items.</param>
        internal static void UpdateRelationshipRanks(CatalogRelationshipsDataSet relatedCategories, CatalogRelationshipsDataSet relatedProducts, List<CommerceRankItem> items)
        {
            foreach (CommerceRankItem item in items)
            {
                if (string.IsNullOrWhiteSpace(item.ProductID))
                {
                    // Update category relationship
                    string filter = string.Format(
                        CultureInfo.InvariantCulture,
                        "RelationshipName = '{0}' and TargetCatalog = '{1}' and CategoryName = '{2}'",
                        item.RelationshipName.Replace("'", "''"),
                        item.TargetCatalog.Replace("'", "''"),
                        item.CategoryName.Replace("'", "''"));

                    DataRow dataRow = relatedCategories.CatalogRelationships.Select(filter)[0];

                    var catalogRelationship = (dataRow as CatalogRelationshipsDataSet.CatalogRelationship);
                    if (catalogRelationship != null)
                    {
                        catalogRelationship.Rank = item.Rank;
                    }
                }
                else
                {
                    // Update product relationship
                    string filter = string.Format(
                        CultureInfo.InvariantCulture,
                        "RelationshipName = '{0}' and TargetCatalog = '{1}' and ProductId = '{2}'",
                        item.RelationshipName.Replace("'", "''"),
                        item.TargetCatalog.Replace("'", "''"),
                        item.ProductID.Replace("'", "''"));

                    DataRow dataRow = relatedProducts.CatalogRelationships.Select(filter)[0];
                    var catalogRelationship = (dataRow as CatalogRelationshipsDataSet.CatalogRelationship);
                    if (catalogRelationship != null)
                    {
                        catalogRelationship.Rank = item.Rank;
                    }
                }
            }
        }

        /// <summary>
        /// This method retrieves a catalog's display name based on a sitecore item passed thru the request.
        /// It retrieves the associated sitecore item for the catalog and the request language.
        /// </summary>
        /// <param name="catalogName">The sitecore item to process.</param>
        /// <param name="language">The request language</param>
        /// <returns>A sting containing the catalog's friendly name</returns>
        internal static string GetCatalogDisplayName(string catalogName, string language)
        {
            Item catalogsItem = global::Sitecore.Context.ContentDatabase.GetItem(CommerceConstants.KnownItemIds.CatalogsItem);
            if (catalogsItem != null)
            {
                Item item = catalogsItem.Children[catalogName];
                if (item != null)
                {
                    Item catalogItem = item.Versions.GetVersions(true).LastOrDefault(p => p.Language.Name == language);

                    if (catalogItem != null)
                    {
                        return catalogItem[global::Sitecore.FieldIDs.DisplayName];
                    }
                }
            }

            return catalogName;
        }

        /// <summary>
        /// Gets the parent catalog.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// The catalog sitecore item.
        /// </returns>
        internal Item GetParentCatalog(Item target)
        {
            var catalogTemplateId = "{19988B71-6F3D-43EB-8253-E6D451878922}";
            var catalogTemplatePredicate = string.Format(CultureInfo.InvariantCulture, "contains('{0}', @@templateid)", catalogTemplateId);
            return target.Axes.SelectSingleItem("ancestor-or-self::*[" + catalogTemplatePredicate + "]");
        }

        /// <summary>
        /// Determines whether [is in materialized catalog] [the specified target].
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        ///   <c>true</c> if [is in materialized catalog] [the specified target]; otherwise, <c>false</c>.
        /// </returns>
        internal bool InMaterializedCatalog(Item target)
        {
            Item catalog = this.GetParentCatalog(target);
            if (catalog != null && catalog["Materialize"] == "1")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if an Item has a corresponding "variant" template
        /// </summary>
        /// <param name="itemId">The product item id to check</param>
        /// <returns>True if a corresponding "variant" template is found, otherwise false</returns>
        protected bool HasVariantTemplate(string itemId)
        {            
            var commerceItem = GetItemFromMasterDatabase(itemId);

            if (commerceItem == null)
            {
                return false;
            }

            // Determine the content template
            var commerceTemplateFullName = commerceItem.Template.FullName;

            // Check for a "variant" template
            var variantTemplate = GetTemplateFromMasterDatabase(commerceTemplateFullName + "Variant");

            if (variantTemplate != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a sitecore item given the Guid of the item. This method is specifically for
        /// the content database because the controller is running in the admin app.
        /// </summary>
        /// <param name="itemId">A string containing the item ID. If a null string is passed, the method returns null</param>
        /// <returns>The sitecore item associated with the passed in ID, if any, otherwise null</returns>
        protected Item GetItemFromMasterDatabase(string itemId)
        {
            if (string.IsNullOrWhiteSpace(itemId))
            {
                return null;
            }

            return global::Sitecore.Context.ContentDatabase.GetItem(itemId);
        }

        /// <summary>
        /// Gets a sitecore template item given the name of the item. This method is specifically for
        /// the content database because the controller is running in the admin app.
        /// </summary>
        /// <param name="templateName">A string containing the name of the template</param>
        /// <returns>The sitecore item associated with the passed in item name</returns>
        protected TemplateItem GetTemplateFromMasterDatabase(string templateName)
        {
            if (string.IsNullOrWhiteSpace(templateName))
            {
                return null;
            }

            return global::Sitecore.Context.ContentDatabase.GetTemplate(templateName);
        }

        /// <summary>
        /// Gets a string representing the request's language.
        /// Sitecore's WebUtil no longer converts the language to a correct format.
        /// </summary>
        /// <returns>String repsresenting the user's language</returns>
        protected string GetRequestedLanguageName()
        {
            return global::Sitecore.Commerce.UX.Merchandising.BusinessController.GetRequestUserLanguage();
        }
    }
}
