using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;

using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.UX.Merchandising
{
    /// <summary>
    /// Generates column definitions based on Sitecore field item IDs or static values
    /// </summary>
    public class SlickGridColumnBuilder
    {
        private const string NameID = "{00000000-0000-0000-0000-000000000000}";

        /// <summary>
        /// Generates the columns
        /// </summary>
        /// <param name="columnConfiguration">The column configuration.</param>
        /// <param name="dataSource">The data source.</param>
        /// <param name="lang">The language.</param>
        /// <returns>Array of columns that can be sent back for the grid setup</returns>
        public virtual List<object> BuildColumns(string columnConfiguration, string dataSource, string lang)
        {
            if (string.IsNullOrWhiteSpace(columnConfiguration))
            {
                return new List<object>();
            }

            Assert.IsNotNullOrEmpty(dataSource, "dataSource must have value");
            Assert.IsNotNullOrEmpty(lang, "lang must have value");
            var controls = new Dictionary<string, ControlRepresentation>();
            DynamicControlHelper.LoadControlMappings(dataSource, controls);


            var language = Language.Parse(lang);
            return this.ParseColumnConfiguration(columnConfiguration, language, controls);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not going to refactor now.")]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Boolean.TryParse(System.String,System.Boolean@)", Justification = "Default is fine")]
        private List<object> ParseColumnConfiguration(string columnConfiguration, Language lang, Dictionary<string, ControlRepresentation> controls)
        {
            Assert.IsNotNullOrEmpty(columnConfiguration, "columnConfiguration is null.");
            Assert.IsNotNull(lang, "lang is null");
            Assert.IsNotNull(controls, "controls is null");

            Database database = Sitecore.Context.ContentDatabase;
            var columns = columnConfiguration.Split(';');
            var response = new List<object>();

            foreach (string column in columns)
            {
                var segment = column.Split(',');
                if (segment.Length != 2)
                {
                    throw new InvalidOperationException(Sitecore.Globalization.Translate.Text("The format of the column string is incorrect."));
                }

                string fieldId = segment[0];
                string show = segment[1];

                if (fieldId.Equals(NameID))
                {
                    // generate column for the name field
                    dynamic fieldInfo = new ExpandoObject();
                    fieldInfo.id = NameID;
                    fieldInfo.name = Sitecore.Globalization.Translate.Text("Name");
                    fieldInfo.field = "Name";
                    fieldInfo.editor = "Slick.Sitecore.Editors.Text";
                    fieldInfo.source = string.Empty;
                    fieldInfo.formatter = string.Empty;
                    fieldInfo.isShared = true;
                    response.Add(fieldInfo);
                    continue;
                }

                if (fieldId.Equals("Description"))
                {
                    dynamic fieldInfo = new ExpandoObject();
                    fieldInfo.id = "Description";
                    fieldInfo.name = Sitecore.Globalization.Translate.Text("Description");
                    fieldInfo.field = "Description";
                    fieldInfo.editor = "Slick.Sitecore.Editors.Text";
                    fieldInfo.source = string.Empty;
                    fieldInfo.formatter = string.Empty;
                    fieldInfo.isShared = false;
                    response.Add(fieldInfo);
                    continue;
                }

                Item item = database.GetItem(fieldId, lang);
                if (item != null)
                {
                    bool visible;
                    bool.TryParse(show, out visible);
                    dynamic fieldInfo = new ExpandoObject();

                    var displayName = Translate.Text("Display Name");
                    var fieldDisplayName = item.GetField("__Display name", !string.IsNullOrWhiteSpace(item["Title"]) ? item["Title"] : item.DisplayName);

                    if (visible)
                    {
                        fieldInfo.id = item.Name;
                        fieldInfo.name = fieldDisplayName;
                    }
                    else
                    {
                        fieldInfo.id = item.ID.ToString();
                        var parent = item.Parent.Parent;
                        fieldInfo.name = fieldDisplayName + " (" + parent.DisplayName + ")";
                    }

                    fieldInfo.field = item.Name;

                    var templateItem = (TemplateFieldItem)item;
                    fieldInfo.source = this.BuildSourceResponse(templateItem.Source);

                    ControlRepresentation representation = this.GetRepresentation(controls, item["Type"]);
                    fieldInfo.editor = representation.EditFunction;
                    fieldInfo.formatter = representation.ViewFunction;
                    fieldInfo.isShared = templateItem.IsShared;

                    response.Add(fieldInfo);
                }
            }

            return response;
        }

        private List<object> BuildSourceResponse(string source)
        {
            var response = new List<object>();

            // we found a source for this field, parse it out
            if (string.IsNullOrWhiteSpace(source) == false)
            {
                Item item = Sitecore.Context.ContentDatabase.GetItem(source);
                if (item != null && item.Children != null)
                {
                    foreach (Item child in item.Children)
                    {
                        dynamic data = new ExpandoObject();
                        data.id = child.ID.ToString();
                        data.displayName = child.DisplayName;
                        data.name = child.Name;
                        response.Add(data);
                    }
                }
            }

            return response;
        }

        private ControlRepresentation GetRepresentation(Dictionary<string, ControlRepresentation> controls, string fieldType)
        {
            ControlRepresentation response;
            if (controls.TryGetValue(fieldType.ToLowerInvariant(), out response))
            {
                return response;
            }

            return controls["Default"];
        }
    }
}
