/*
 * Handles creating and updating dynamic catalog group items in Sitecore. Create takes the item
 * name, template and parent from the request and creates the item from the posted fields unless
 * that step reports an error. Update delegates to the base update and turns any exception into a
 * failed JSON result, replacing validation failures with a translated message about the group
 * expression.
 */
using System;
using System.Web.Mvc;
using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Managers;
using Sitecore.Pipelines;
using Sitecore.Pipelines.CreateItem;

namespace Sitecore.Commerce.UX.Merchandising
{
    /// <summary>
    /// Defines the commerce dynamic catalog group service controller
    /// </summary>
    public class CommerceDynamicCatalogGroupController : BusinessController
    {
        /// <summary>The create.</summary>
        /// <param name="collection">The collection.</param>
        /// <returns>The <see cref="ActionResult"/>.</returns>
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            string itemName;
            ID templateId;
            ID parentId;
            var updateResult = this.ExtractBaseCreateFields(out itemName, out templateId, out parentId);

            // A non-null result means extracting the name, template or parent failed. That result
            // is returned as JSON and no item is created.
            if (updateResult != null)
            {
                return this.Json(updateResult);
            }

            return this.CreateItem(collection, itemName, templateId, parentId);
        }

        /// <summary>Updates the specified collection.</summary>
        /// <param name="collection">The form collection.</param>
        /// <returns>The <see cref="JsonResult"/>.</returns>
        [HttpPost]
        public override JsonResult Update(FormCollection collection)
        {
            try
            {
                return base.Update(collection);
            }
            catch (Exception e)
            {
                var groupExpressionError = new UpdateActionResult
                {
                    Status = "failed"
                };

                string errorMessage;
                // A ValidationException is recognised when thrown directly or wrapped once. Deeper
                // nesting and any other exception fall back to the raw exception message.
                if (e is ValidationException || (e.InnerException != null && e.InnerException is ValidationException))
                {
                    errorMessage = Translate.Text("The catalog group expression is invalid.");
                }
                else
                {
                    errorMessage = e.Message;
                }

                groupExpressionError.Errors.Add(new ValidationError { ErrorMessage = errorMessage });

                return this.Json(groupExpressionError);
            }
        }
    }
}
