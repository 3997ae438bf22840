/*
 * Serves JavaScript modules that register form-rendering components for the client-side Sitecore
 * framework, each carrying a list of editable fields. Each public action reads its settings from
 * the query string and builds a DynamicFormHelper or an inventory rendering. It passes that to a
 * private generator, which walks the chosen fields and emits a JavaScript array literal of [field
 * name, control name, edit control] triples. That array is spliced into a define() module as the
 * model's "editFunctionBody" value and returned as a script result. CleanControlName and
 * FirstLetterToLowerCase shape the second and third entry of each triple.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Sitecore.ContentSearch.Utilities;
    using Sitecore.Data.Items;
    using Sitecore.Publishing;

    using Context = Sitecore.Context;

    /// <summary>
    /// Defines the dynamic form rendering controller.
    /// </summary>
    public class DynamicFormRenderingController : Controller
    {
        #region MVC Controller Methods

        /// <summary>
        /// Returns the javascript to create the form rendering component.
        /// </summary>
        /// <returns>The JavaScript to create the form rendering.</returns>
        public ActionResult Index()
        {
            // All inputs come straight from the query string, so a missing key yields null and is
            // passed on as is; lang is the only one given a default below.
            string targetId = this.Request.QueryString["targetId"];
            string sections = this.Request.QueryString["sections"];
            string write = this.Request.QueryString["write"];
            string exclusions = this.Request.QueryString["exclusions"];
            string dataSource = this.Request.QueryString["dataSource"];
            string lang = this.Request.QueryString["lang"];
            string template = this.Request.QueryString["template"];

            if (string.IsNullOrWhiteSpace(lang))
            {
                // Falls back to US English when lang is absent, empty or whitespace, so the helper
                // always receives a culture name.
                lang = "en-US";
            }

            var helper = new DynamicFormHelper();
            // Field templates are read from the content database of the current Sitecore context.
            var database = Context.ContentDatabase.Name;

            // The helper must be initialized before GenerateEditFunctionBody runs, because that
            // method reads its Sections, Template, Exclusions, Write and Controls.
            helper.InitializeHelper(exclusions, sections, write, template, targetId, database, lang, dataSource);

            // The generated array is inserted without quotes, so it becomes a JavaScript array
            // literal; the component is registered under the fixed name FormRenderer and bound to
            // elements with the sc-FormRenderer class.
            var script = @"
    define([""sitecore""], function (Sitecore) {
    var model = Sitecore.Definitions.Models.ControlModel.extend({
        initialize: function (options) {
            this._super();
            this.set(""editFunctionBody"", " + this.GenerateEditFunctionBody(helper) + @"); 
        }
    });

    var view = Sitecore.Definitions.Views.ControlView.extend({
        initialize: function (options) {
            this._super();
        }
    });

    Sitecore.Factories.createComponent(""FormRenderer"", model, view, "".sc-FormRenderer"");
});";
            // Returned through MVC's JavaScript result so the browser receives it as script.
            return this.JavaScript(script);
        }

        /// <summary>
        /// Gets the control representation based on the field type.
        /// </summary>
        /// <param name="fieldType">The field type.</param>
        /// <param name="controls">The controls.</param>
        /// <returns>The control representation.</returns>
        public ControlRepresentation GetControlRepresentation(string fieldType, Dictionary<string, ControlRepresentation> controls)
        {
            // A null or empty field type fails this assertion before any lookup is made.
            Sitecore.Diagnostics.Assert.IsNotNullOrEmpty(fieldType, "fieldType");

            ControlRepresentation control;

            // The type is lower-cased before lookup, so the dictionary must use lower-case keys
            // for a field type such as "Single-Line Text" to match.
            if (controls.TryGetValue(fieldType.ToLowerInvariant(), out control))
            {
                return control;
            }

            // Any unmatched type falls back to the entry stored under the exact key "Default"; if
            // the dictionary has no such key, the indexer throws KeyNotFoundException.
            return controls["Default"];
        }

        /// <summary>
        /// Returns the javascript to create the form rendering component.
        /// </summary>
        /// <returns>The JavaScript to create the form rendering.</returns>
        public ActionResult BaseFields()
        {
            string targetId = this.Request.QueryString["targetId"];
            string fields = this.Request.QueryString["fields"];
            string dataSource = this.Request.QueryString["dataSource"];
            string scriptName = this.Request.QueryString["scriptName"];
            // The script name ends up inside JavaScript string literals, so it is
            // JavaScript-encoded first; the same encoded value serves as both the component name
            // and the ".sc-" class selector.
            string encodedScriptName = HttpUtility.JavaScriptStringEncode(scriptName);

            string lang = this.Request.QueryString["lang"];
            string template = this.Request.QueryString["template"];

            var helper = new DynamicFormHelper();
            // Sections and exclusions are passed empty and write is forced to "true", because this
            // action picks fields by name from the fields parameter rather than by section; lang
            // is passed as received, with no default.
            helper.InitializeHelper(string.Empty, string.Empty, "true", template, targetId, Sitecore.Context.ContentDatabase.Name, lang, dataSource);

            var script = @"define([""sitecore""], function (Sitecore) {
    var model = Sitecore.Definitions.Models.ControlModel.extend({
        initialize: function (options) {
            this._super();
            this.set(""editFunctionBody"", " + this.GenerateBaseFieldEditFunctionBody(helper, fields) + @" ); 
        }
    });

    var view = Sitecore.Definitions.Views.ControlView.extend({
        initialize: function (options) {
            this._super();
        }
    });

    Sitecore.Factories.createComponent(""" + encodedScriptName + @""", model, view, "".sc-" + encodedScriptName + @""");
});";

            return this.JavaScript(script);
        }

        /// <summary>
        /// Creates the InventoryFormRenderer component for Mvc renderings
        /// </summary>
        /// <returns>Javascript code for creating components</returns>
        public ActionResult InventoryFields()
        {
            // The item id and data source tell the inventory rendering what to show; write is
            // passed on as text for the rendering to interpret.
            string itemId = this.Request.QueryString["itemId"];
            string write = this.Request.QueryString["write"];
            string dataSource = this.Request.QueryString["dataSource"];

            // mappings are required for Inventory forms to get the appropriate control rep
            var controlMappings = new Dictionary<string, ControlRepresentation>();

            // The column width is handed to the rendering as a string; both inventory actions use
            // the same value.
            const string TotalColumnWidth = "9";
            var formRenderer = new InventoryFormRendering(dataSource, itemId, write, TotalColumnWidth);
            var helper = new DynamicFormHelper();
            // Fills the empty mapping dictionary in place from the data source before the
            // generator runs.
            DynamicControlHelper.LoadControlMappings(dataSource, controlMappings);

            var script = @"define([""sitecore""], function (Sitecore) {
    var model = Sitecore.Definitions.Models.ControlModel.extend({
        initialize: function (options) {
            this._super();
            this.set(""editFunctionBody"", " + this.GenerateInventoryFunctionBody(formRenderer, helper, controlMappings) + @" ); 
        }
    });

    var view = Sitecore.Definitions.Views.ControlView.extend({
        initialize: function (options) {
            this._super();
        }
    });

    Sitecore.Factories.createComponent(""InventoryFormRenderer"", model, view, "".sc-InventoryFormRenderer"");
});";
            return this.JavaScript(script);
        }

        /// <summary>
        /// Creates the InventorySkuFormRenderer component for Mvc renderings
        /// </summary>
        /// <returns>Javascript code for creating components</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sku")]
        public ActionResult InventorySkuFields()
        {
            string itemId = this.Request.QueryString["itemId"];
            string write = this.Request.QueryString["write"];
            string dataSource = this.Request.QueryString["dataSource"];

            // mappings are required for Inventory forms to get the appropriate control rep
            var controlMappings = new Dictionary<string, ControlRepresentation>();

            const string TotalColumnWidth = "9";
            // Same flow as InventoryFields, but with the SKU rendering and a component named
            // InventorySkuFormRenderer.
            var formRenderer = new InventorySkuFormRendering(dataSource, itemId, write, TotalColumnWidth);
            var helper = new DynamicFormHelper();
            DynamicControlHelper.LoadControlMappings(dataSource, controlMappings);

            var script = @"define([""sitecore""], function (Sitecore) {
    var model = Sitecore.Definitions.Models.ControlModel.extend({
        initialize: function (options) {
            this._super();
            this.set(""editFunctionBody"", " + this.GenerateInventorySkuFunctionBody(formRenderer, helper, controlMappings) + @" ); 
        }
    });

    var view = Sitecore.Definitions.Views.ControlView.extend({
        initialize: function (options) {
            this._super();
        }
    });

    Sitecore.Factories.createComponent(""InventorySkuFormRenderer"", model, view, "".sc-InventorySkuFormRenderer"");
});";
            return this.JavaScript(script);
        }
        #endregion

        /// <summary>
        /// Generates a single string with the ControlName and Sitecore control that is to be rendered
        /// with each field
        /// </summary>
        /// <returns>a formatted string to instantiate experience forms controls</returns>
        private string GenerateEditFunctionBody(DynamicFormHelper helper)
        {
            // The array is built by concatenation, and firstField puts the ", " separator only
            // between entries, so two writable fields give "[[...], [...]]" and none give "[]".
            string editFunctionBody = "[";
            bool firstField = true;

            foreach (string section in helper.Sections)
            {
                // Section names from the helper are trimmed and compared without regard to case,
                // while exclusions are matched against the exact field name.
                IEnumerable<TemplateFieldItem> fieldsToRender = helper.Template.Fields.Where(f => f.Section.Name.Equals(section.Trim(), StringComparison.OrdinalIgnoreCase)
                    && (helper.Exclusions != null && !helper.Exclusions.Contains(f.Name)));

                if (fieldsToRender != null)
                {
                    int fieldCount = fieldsToRender.Count();
                    for (int j = 0; j < fieldCount; j++)
                    {
                        TemplateFieldItem field = fieldsToRender.ElementAt(j);

                        // write
                        if (helper.Write && helper.IsWriteable(field))
                        {
                            if (!firstField)
                            {
                                editFunctionBody += ", ";
                            }

                            firstField = false;
                            ControlRepresentation control = this.GetControlRepresentation(field.Type, helper.Controls);
                            // For a field "List Price" whose control has EditField "TextBox", this
                            // appends ['List Price','List-Price','textBox'].
                            editFunctionBody += "['" + field.Name + "','" + this.CleanControlName(field.Name) + "','" + this.FirstLetterToLowerCase(control.EditField) + "']";
                        }
                    }
                }
            }

            return editFunctionBody + "]";
        }

        /// <summary>
        /// Generates a single string with the ControlName and Sitecore control that is to be rendered
        /// with each field
        /// </summary>
        /// <param name="helper">The helper.</param>
        /// <param name="fields">The fields.</param>
        /// <returns>a formatted string to instantiate experience forms controls</returns>
        private string GenerateBaseFieldEditFunctionBody(DynamicFormHelper helper, string fields)
        {
            var editFunctionBody = "[";
            var firstField = true;

            // Field names are pipe-separated, so "Name|Description" selects two template fields;
            // matching is exact and case-sensitive, and fields come out in template order rather
            // than the order listed. A missing fields parameter leaves fields null, and Split then
            // throws.
            var fieldCollection = fields.Split('|');
            var fieldsToRender = helper.Template.Fields.Where(f => fieldCollection != null && fieldCollection.Contains(f.Name));

            if (fieldsToRender != null)
            {
                var fieldCount = fieldsToRender.Count();
                for (var j = 0; j < fieldCount; j++)
                {
                    TemplateFieldItem field = fieldsToRender.ElementAt(j);

                    // write
                    if (helper.Write && helper.IsWriteable(field))
                    {
                        if (!firstField)
                        {
                            editFunctionBody += ", ";
                        }

                        firstField = false;
                        ControlRepresentation control = this.GetControlRepresentation(field.Type, helper.Controls);
                        editFunctionBody += "['" + field.Name + "','" + this.CleanControlName(field.Name) + "','" + this.FirstLetterToLowerCase(control.EditField) + "']";
                    }
                }
            }

            return editFunctionBody + "]";
        }

        /// <summary>
        /// Generates the editing fields for the inventory form.
        /// </summary>
        /// <param name="formRenderer">The form renderer.</param>
        /// <param name="helper">The helper.</param>
        /// <param name="controls">The controls.</param>
        /// <returns>The inventory feilds javascript.</returns>
        private string GenerateInventoryFunctionBody(InventoryFormRendering formRenderer, DynamicFormHelper helper, Dictionary<string, ControlRepresentation> controls)
        {
            string editFunctionBody = "[";
            bool firstField = true;

            // Fields come from the rendering itself rather than from a template, and each control
            // is resolved by field name through the rendering instead of through the controls
            // argument.
            foreach (FieldRepresentation field in formRenderer.FieldsToRender())
            {
                // write
                if (formRenderer.Helper.Write)
                {
                    if (!firstField)
                    {
                        editFunctionBody += ", ";
                    }

                    firstField = false;
                    ControlRepresentation control = formRenderer.GetControlRepresentation(field.Name);
                    editFunctionBody += "['" + field.Name + "','" + this.CleanControlName(field.Name) + "','" + this.FirstLetterToLowerCase(control.EditField) + "']";
                }
            }

            return editFunctionBody + "]";
        }

        /// <summary>
        /// generates the editing fileds for the inventory form
        /// </summary>
        /// <param name="formRenderer">the form renderer</param>
        /// <param name="helper">the helper</param>
        /// <param name="controls">the controles</param>
        /// <returns>the inventory feilds javascript</returns>
        private string GenerateInventorySkuFunctionBody(InventorySkuFormRendering formRenderer, DynamicFormHelper helper, Dictionary<string, ControlRepresentation> controls)
        {
            string editFunctionBody = "[";
            bool firstField = true;

            foreach (FieldRepresentation field in formRenderer.FieldsToRender())
            {
                // write
                if (formRenderer.Helper.Write)
                {
                    if (!firstField)
                    {
                        editFunctionBody += ", ";
                    }

                    firstField = false;
                    ControlRepresentation control = formRenderer.GetControlRepresentation(field.Name);
                    editFunctionBody += "['" + field.Name + "','" + this.CleanControlName(field.Name) + "','" + this.FirstLetterToLowerCase(control.EditField) + "']";
                }
            }

            return editFunctionBody + "]";
        }

        /// <summary>
        /// Cleans the control name for fields with spaces
        /// </summary>
        /// <param name="fieldName">the field name.</param>
        /// <returns>The cleaned name.</returns>
        private string CleanControlName(string fieldName)
        {
            if (fieldName.Contains(string.Empty))
            {
                // Each space becomes a hyphen, so "Unit Price" turns into "Unit-Price"; names
                // without spaces come back unchanged.
                return fieldName.Replace(" ", "-");
            }

            return fieldName;
        }

        /// <summary>
        /// Converts the first letter of a string to lowercase.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The converted string.</returns>
        private string FirstLetterToLowerCase(string value)
        {
            // Only the first character is lowered, using the invariant culture, so "TextBox"
            // becomes "textBox"; the value must be non-null and at least one character long, or
            // indexing it throws.
            return char.ToLowerInvariant(value[0]) + value.Substring(1);
        }
    }
}
