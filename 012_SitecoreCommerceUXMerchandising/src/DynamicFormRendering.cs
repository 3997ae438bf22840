using Sitecore.Diagnostics;
using Sitecore.Web.UI.Controls.Common.UserControls;
using System.Collections.Generic;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// Provides a base class for any kind of dynamic form rendering
	/// </summary>
	public abstract class DynamicFormRendering : UserControl
	{
		/// <summary>
		/// Dynamic form helper 
		/// </summary>
		private DynamicFormHelper helper = new DynamicFormHelper();

		/// <summary>
		/// Gets or sets the total width of column of any dynamic form
		/// </summary>
		public int TotalColumnWidth { get; private set; }

		/// <summary>
		/// Gets dynamic form helper for this control
		/// </summary>
		public DynamicFormHelper Helper
		{
			get { return this.helper; }
		}

		/// <summary>
		/// Used to lookup controls based on the field type.
		/// This relies upon a Sitecore rendering parameter field of the control structure that matches the pattern
		/// ViewType{FieldType}.
		/// </summary>
		/// <param name="fieldType">The fieldType to lookup</param>
		/// <returns>The ControlRepresentation used in the DynamicFormRendering</returns>
		public ControlRepresentation GetControlRepresentation(string fieldType)
		{
			// Lookups use the lowercase field type, matching how LoadControlMappings stores the
			// keys.
			Assert.IsNotNullOrEmpty(fieldType, "fieldType");

			ControlRepresentation controlRep = null;

			if (this.helper.Controls.TryGetValue(fieldType.ToLowerInvariant(), out controlRep))
			{
				return controlRep;
			}

			// An unknown field type falls back to the "Default" mapping, which throws if it was
			// never loaded.
			return this.helper.Controls["Default"];
		}

		/// <summary>
		/// Gets the fields to be rendered from a datasource item.
		/// </summary>
		/// <returns>A lsit of field names to be rendered</returns>
		public List<FieldRepresentation> FieldsToRender()
		{
			return this.Helper.Fields;
		}

		/// <summary>
		/// Parses and sets the TotalColumnWidth field of this class.
		/// </summary>
		/// <param name="totalColumnWidth">The total column width.</param>
		protected void ParseColumnWidth(string totalColumnWidth)
		{
			// A missing or non-numeric width falls back to 9 columns.
			int tempColumnWidth = 0;
			if (int.TryParse(totalColumnWidth, out tempColumnWidth))
			{
				this.TotalColumnWidth = tempColumnWidth;
			}
			else
			{
				this.TotalColumnWidth = 9;
			}
		}
	}
}
