namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Security.Accounts;
  using Sitecore.Web.UI.Controls.Common.UserControls;

  /// <summary>
  /// Defines the FieldRendering class, used by the fields renderings.
  /// </summary>
  public class FieldRendering : UserControl
  {
    private DynamicFormHelper helper = new DynamicFormHelper();   
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldRendering"/> class.
    /// </summary>
    public FieldRendering()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldRendering"/> class.
    /// </summary>
    /// <param name="templateId">The template id.</param>
    /// <param name="instanceId">The instance id.</param>
    /// <param name="database">The database.</param>
    /// <param name="lang">Language.</param>
    /// <param name="controlMappingFolderId">The control mapping folder id.</param> 

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public FieldRendering(string templateId, string instanceId, string database, string lang, string controlMappingFolderId)
    {
      Assert.IsNotNullOrEmpty(controlMappingFolderId, "controlMappingFolderId is null.");

      // Always writeable, with no exclusions and the default "commerce" section, since empty
      // strings take the helper's defaults.
      this.Helper.InitializeHelper(string.Empty, string.Empty, true.ToString().ToLower(CultureInfo.InvariantCulture), templateId, instanceId, database, lang, controlMappingFolderId);
    }
    #endregion

    /// <summary>
    /// Gets the helper.
    /// </summary>
    /// <value>The helper.</value>
    public virtual DynamicFormHelper Helper
    {
      get { return this.helper; }
    }

    /// <summary>
    /// Gets the template fields.
    /// </summary>
    /// <value>The template fields.</value>
    public List<TemplateFieldItem> TemplateFields
    {
      get
      {
        // Throws when no template was loaded.
        return this.Helper.Template.Fields.ToList();
      }
    }
    #region Public Methods

    /// <summary>
    /// Finds a field by name.
    /// </summary>
    /// <param name="name">A field name.</param>
    /// <returns>Returns a templated field item that matches the name.</returns>
    public TemplateFieldItem GetFieldByName(string name)
    {
      // First throws when no field matches, rather than returning null.
      return this.TemplateFields.First(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }

    public FieldRepresentation GetControl(string name)
    {
      // Name matching is case-sensitive here, unlike GetFieldByName, and SingleOrDefault throws on
      // duplicate names.
      return this.helper.Fields.SingleOrDefault(f => f.Name.Equals(name));
    }

    /// <summary>
    /// Gets the control representation by field type.
    /// </summary>
    /// <param name="fieldType">Type of the field.</param>
    /// <returns>Control mapping.</returns>
    public virtual ControlRepresentation GetControlRepresentation(string fieldType)
    {
      Assert.IsNotNullOrEmpty(fieldType, "fieldType");

      ControlRepresentation result;
      if (this.helper.Controls.TryGetValue(fieldType.ToLowerInvariant(), out result))
      {
        return result;
      }

      // Field types are looked up lowercased, so mapping keys must be lowercase; a "Default" entry
      // must exist as the fallback.
      return this.helper.Controls["Default"];
    }

    /// <summary>
    /// Gets the field by field name.
    /// </summary>
    /// <param name="fieldName">Name of the field.</param>
    /// <returns>FieldRepresentation.</returns>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Boolean.TryParse(System.String,System.Boolean@)", Justification = "The default value is fine.")]
    public virtual FieldRepresentation GetField(string fieldName)
    {
      // "Name" is the item name, not a template field, so rights come from rename and read
      // security on the template item.
      if (fieldName.Equals("Name"))
      {
        User user = User.Current;
        bool writeable = this.Helper.Template.InnerItem.Security.CanRename(user);
        bool readable = this.Helper.Template.InnerItem.Security.CanRead(user);
        var res = new FieldRepresentation { Name = "Name", FieldType = "Single-Line Text", CanRead = readable, CanWrite = writeable };
        if (this.Helper.LanguageSpecificTargetItem != null)
        {
          res.Value = this.Helper.LanguageSpecificTargetItem.Name;
        }

        return res;
      }

      var field = new FieldRepresentation();
      TemplateFieldItem fieldByName = this.GetFieldByName(fieldName);
      field.Name = fieldByName.Name;
      field.CanRead = fieldByName.InnerItem.Access.CanRead();
      field.CanWrite = this.helper.IsWriteable(fieldByName);
      field.FieldType = fieldByName.Type;
      field.DisplayName = string.IsNullOrWhiteSpace(fieldByName.DisplayName)
        ? fieldByName.Title
        : fieldByName.DisplayName;

      string isRequiredValue = fieldByName.InnerItem[CommerceConstants.KnownItemIds.IsRequiredField];
      bool isRequired = false;
      // A required flag is the checkbox value "1", or a value that parses as "true".
      bool.TryParse(isRequiredValue, out isRequired);
      field.IsRequired = isRequired || isRequiredValue == "1";

      if (this.Helper.LanguageSpecificTargetItem != null)
      {
        // The field is assumed to exist on the item; a missing one causes a null reference.
        Field targetField = this.Helper.LanguageSpecificTargetItem.Fields[fieldName];
        field.CanRead = targetField.CanRead;
        field.CanWrite = this.helper.IsWriteable(targetField);
        field.Value = targetField.Value;
      }
      else if (this.Helper.TargetItem != null)
      {
        Field targetField = this.Helper.TargetItem.Fields[fieldName];
        field.CanRead = targetField.CanRead;
        field.CanWrite = this.helper.IsWriteable(targetField);
        field.Value = targetField.Value;
      }
      
      return field;
    }

    #endregion
  }
}
