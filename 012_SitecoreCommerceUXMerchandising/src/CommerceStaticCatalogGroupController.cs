using Sitecore.Commerce.Connect.CommerceServer;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// The actions for Commerce Server Static Catalog Groups.
	/// </summary>
	public class CommerceStaticCatalogGroupController : BusinessController
	{
		/// <summary>
		/// The actioin that will create a new Sitecore item for a Static Catalog Group matching the settings from the front end.
		/// </summary>
		/// <param name="collection">The collection submitted by user from the front end.</param>
		/// <returns>The data that will be transfered back to the front end.</returns>
		[HttpPost]
		public ActionResult Create(FormCollection collection)
		{
			string displayName;
			Sitecore.Data.ID parentId;
			Sitecore.Data.ID templateId;
			// A non-null result is a response to send back as-is. Only when it is null are the
			// three out values used to create the item.
			var result = ExtractBaseCreateFields(out displayName, out parentId, out templateId);
			if (result != null)
			{
				return this.Json(result);
			}
			
			// The submitted form is passed through unchanged, along with the display name, parent
			// and template taken from the request.
			return this.CreateItem(collection, displayName, parentId, templateId);
		}
	}
}
