namespace Sitecore.Commerce.UX.Merchandising
{
    using System.Collections.Generic;
    using System.Linq;
    using Sitecore.Data.Items;

    /// <summary>
    /// The fields of one name across the templates that define it, as one column of the workspace grid.
    /// </summary>
    public class TemplateField
    {
        private readonly List<TemplateFieldItem> fields = new List<TemplateFieldItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateField"/> class.
        /// </summary>
        /// <param name="field">The first field of that name.</param>
        public TemplateField(TemplateFieldItem field)
        {
            this.fields.Add(field);
        }

        /// <summary>
        /// Adds a field of the same name from another template.
        /// </summary>
        /// <param name="field">The field.</param>
        public void AddTemplateFieldItem(TemplateFieldItem field)
        {
            this.fields.Add(field);
        }

        /// <summary>
        /// The column, keyed as the name column of the column list: the first field's ID, the name, the display name
        /// with the templates that define the field, the plain display name, type, source, and whether the field is
        /// unversioned or shared.
        /// </summary>
        /// <returns>One column for the name.</returns>
        public List<Dictionary<string, object>> FieldsToAddToResponse()
        {
            var first = this.fields[0];
            var displayName = first.InnerItem.GetField("__Display name", !string.IsNullOrWhiteSpace(first.Title) ? first.Title : first.Name);
            var column = new Dictionary<string, object>
            {
                { "itemId", first.ID.ToString() },
                { "Name", first.Name },
                { "DisplayName", displayName + " (" + string.Join(", ", this.fields.Select(f => f.Template.DisplayName)) + ")" },
                { "CleanDisplayName", displayName },
                { "Type", first.Type },
                { "Source", first.Source },
                { "Unversioned", first.InnerItem["Unversioned"] == "1" },
                { "Shared", first.IsShared },
                { "IsCollapsed", true },
            };
            return new List<Dictionary<string, object>> { column };
        }
    }
}
