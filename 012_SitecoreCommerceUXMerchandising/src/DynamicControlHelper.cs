using Sitecore.Commerce.UX.Merchandising.Extensions;
using Sitecore.Data;
using Sitecore.Data.Items;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// Provides methods to work with dynamic control items in Sitecore.
	/// </summary>
	public static class DynamicControlHelper
	{
		/// <summary>
		/// The View Control field
		/// </summary>
		private const string ViewControl = "View Control";

		/// <summary>
		/// The Edit control field
		/// </summary>
		private const string EditControl = "Edit Control";

		/// <summary>
		/// The Column Width field
		/// </summary>
		private const string ColumnWidth = "Column Width";

		/// <summary>
		/// The Edit field
		/// </summary>
		private const string EditField = "Edit Binding Property";

		/// <summary>
		/// The View field
		/// </summary>
		private const string ViewField = "View Binding Property";

		/// <summary>
		/// The View function field
		/// </summary>
		private const string ViewFunction = "View Function";

		/// <summary>
		/// The Edit function field
		/// </summary>
		private const string EditFunction = "Edit Function";
		
		/// <summary>
		/// Loads the control mappings into a controls dictionary.
		/// </summary>
		/// <param name="controlMappingsFolderId">The control mappings foler id.</param>
		/// <param name="controls">The controls.</param>
		public static void LoadControlMappings(string controlMappingsFolderId, Dictionary<string, ControlRepresentation> controls)
		{
			var controlsFolder = Sitecore.Context.Database.GetItem(ID.Parse(controlMappingsFolderId));
			if (controlsFolder != null && controlsFolder.HasChildren)
			{
				// Only children built from the control-mapping template are loaded; other items in
				// the folder are skipped.
				foreach (var mappedControlItem in controlsFolder.Children.Where(i => i.TemplateID.ToString().Equals("{AF20C452-BB16-4465-A87F-40C00D1302D3}")))
				{
					controls.Add(mappedControlItem.Name.ToLowerInvariant(), new ControlRepresentation(mappedControlItem.Name, mappedControlItem[ViewControl], mappedControlItem[EditControl], mappedControlItem[ColumnWidth], mappedControlItem[ViewField], mappedControlItem[EditField], mappedControlItem[ViewFunction], mappedControlItem[EditFunction]));
				}
			}

			// "Default" is always added last and keeps its mixed case, so a lowercase lookup never
			// finds it by accident. It is the fallback used by GetControlRepresentation.
			controls.Add("Default", new ControlRepresentation("Default", "{7717EB6C-9F90-4C58-826D-5E87722A0318}", "{57F86E9A-1844-45CE-BF8A-62900AE17A92}", "3", "Text", "Text", string.Empty, "Slick.Editors.Text"));
		}
	}
}
