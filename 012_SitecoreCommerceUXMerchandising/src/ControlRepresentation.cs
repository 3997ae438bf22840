using Sitecore.Diagnostics;
using Sitecore.Data;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// Used internally by size dynamic control api to represent a control that should be rendered
	/// </summary>
	public class ControlRepresentation
	{
		/// <summary>
		/// Initializes a new instance of the ControlRepresentation class
		/// </summary>
		/// <param name="name">The field type representation of the control </param>
		/// <param name="viewControlId">The view control id </param>
		/// <param name="editControlId">The edit control id </param>
		/// <param name="columnWidth">The column width </param>
		/// <param name="viewField">The view field that the control should be bound to</param>
		/// <param name="editField">The edit field that the control should be bound to</param>
		/// <param name="viewFunction">The viewFunction to bind to the control</param>
		/// <param name="editFunction">The editFunction to bind to the control</param>
		public ControlRepresentation(string name, string viewControlId, string editControlId, string columnWidth, string viewField, string editField, string viewFunction, string editFunction)
		{
			// These asserts check the literal parameter-name strings, which are never empty,
			// rather than the arguments, so an empty name or field is not rejected here.
			Assert.IsNotNullOrEmpty("name", "name is null");
			Assert.IsNotNullOrEmpty("viewControlId", "viewControlId is null.");
			Assert.IsNotNullOrEmpty("editControlId", "editControlId is null.");
			Assert.IsNotNullOrEmpty("columnWidth", "columnWidth is null.");
			Assert.IsNotNullOrEmpty("viewField", "viewField is null.");
			Assert.IsNotNullOrEmpty("editField", "editField is null.");
			Name = name;
			EditField = editField;
			ViewField = viewField;
			ViewFunction = viewFunction;
			EditFunction = editFunction;

			// Both control ids must parse as Sitecore IDs; otherwise construction fails with
			// ArgumentException.
			ID viewId = null;
			if (!ID.TryParse(viewControlId, out viewId))
			{
				// Cannot call SpeakCommerceWebException because it causes reference to Sitecore.Client assembly 
				throw new ArgumentException("View Control ID is not a Sitecore ID");
			}

			ViewControlId = viewId;

			ID editId = null;
			if (!ID.TryParse(editControlId, out editId))
			{
				// Cannot call SpeakCommerceWebException because it causes reference to Sitecore.Client assembly 
				throw new ArgumentException("Edit Control ID is not a Sitecore ID");
			}

			EditControlId = editId;

			// A non-numeric column width leaves ColumnWidth at 0 instead of throwing.
			int columnWidthValue = 0;
			if (int.TryParse(columnWidth, out columnWidthValue))
			{
				ColumnWidth = columnWidthValue;
			}
		}

		public string Name { get; set; }

		public ID ViewControlId { get; set; }

		public ID EditControlId { get; set; }

		public int ColumnWidth { get; set; }

		public string EditField { get; set; }

		public string ViewField { get; set; }

		public string ViewFunction { get; set; }

		public string EditFunction { get; set; }
	}
}
