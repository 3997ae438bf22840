/*
 * Builds the list of field descriptions that a dynamic form renders for a template, filled with
 * values and rights from a target item when one is given. InitializeHelper must run first. It
 * parses the pipe-separated exclusion and section lists and the write flag, loads the target item
 * before the template so the template can fall back to the item's own, then fills Fields and loads
 * control mappings into Controls. Write access comes from IsWriteable, which denies any field
 * flagged as managed by an external commerce system whenever catalogs are managed externally.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines;
  using Sitecore.Configuration;
  using Sitecore.Data;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Security.Accounts;

  public class DynamicFormHelper
  {
    #region Private Instance Variables
    /// <summary>
    /// Section names from the pipe-separated list. After ParseSections the array is not null, and
    /// it defaults to 'commerce'.
    /// </summary>
    private string[] fieldSections;

    /// <summary>
    /// Stays null when no exclusion list is given, in which case Exclusions returns an empty list.
    /// </summary>
    private string[] fieldsToExclude;

    private bool writeable;

    private List<FieldRepresentation> fields = new List<FieldRepresentation>();

    private Dictionary<string, ControlRepresentation> controls = new Dictionary<string, ControlRepresentation>();
    #endregion

    #region Public Properties

    public Dictionary<string, ControlRepresentation> Controls
    {
      get
      {
        return this.controls;
      }
    }

    public IReadOnlyList<string> Sections
    {
      get
      {
        // Each read returns a new copy, so callers cannot change the parsed sections.
        return this.fieldSections != null ? this.fieldSections.ToList() : null;
      }
    }

    public IReadOnlyList<string> Exclusions
    {
      get
      {
        return this.fieldsToExclude != null ? this.fieldsToExclude.ToList() : new List<string>();
      }
    }

    public bool Write
    {
      get { return this.writeable; }
      set { this.writeable = value; }
    }

    public List<FieldRepresentation> Fields
    {
      get { return this.fields; }
    }

    public Item TargetItem { get; private set; }

    public TemplateItem Template { get; private set; }

    public Item LanguageSpecificTargetItem { get; private set; }

    public string DatabaseName { get; set; }

    #endregion    
    #region Public Methods

    public void InitializeHelper(string exclusionList, string sections, string writeFlag, string templateId, string instanceId, string database, string language, string dataSource)
    {
      // A blank language falls back to en-US when loading the language-specific item.
      if (string.IsNullOrWhiteSpace(language))
      {
        language = "en-US";
      }
        
      this.ParseExclusions(exclusionList);

      this.ParseSections(sections);

      this.ParseWriteFlag(writeFlag);

      // The instance must load before the template lookup, because when there is no template id
      // the template is taken from TargetItem.
      if (!string.IsNullOrEmpty(instanceId))
      {
        this.LoadInstance(instanceId, database, language);
      }

      if (!string.IsNullOrEmpty(templateId))
      {
        this.LoadTemplateFromId(templateId, database);
      }
      else
      {
        this.Template = this.TargetItem.Template;
      }

      // Fields is appended to and not cleared, so each further call adds its entries again.
      this.BuildFieldRepresentationCollection();
      DynamicControlHelper.LoadControlMappings(dataSource, this.controls);
    }

    /// <summary>
    /// If the field has the managed by ECSP flag checked then it's not writeable (because ECSP is the owner), otherwise use the default access rights.
    /// </summary>
    /// <param name="fieldItem">The template field item.</param>
    /// <returns>True if the item is writable; otherwise, false.</returns>
    public virtual bool IsWriteable(TemplateFieldItem fieldItem)
    {
      if (CommerceConnectorContext.Current.CatalogsManagedByExternalCommerceSystem)
      {
        var field = fieldItem.InnerItem.Fields["Managed By External Commerce System"];
        if (field != null)
        {
          var checkbox = (CheckboxField)field;
          if (checkbox.Checked)
          {
            return false;
          }
        }
      }

      return fieldItem.InnerItem.Access.CanWrite();
    }

    /// <summary>
    /// If the field has the managed by ECSP flag checked then it's not writeable (because ECSP is the owner), otherwise use the default access rights.
    /// </summary>
    /// <param name="field">The field.</param>
    /// <returns>True if the item is writable; otherwise, false.</returns>
    public virtual bool IsWriteable(Field field)
    {
      if (CommerceConnectorContext.Current.CatalogsManagedByExternalCommerceSystem)
      {
        var managedByECSPField = field.InnerItem.Fields["Managed By External Commerce System"];
        if (managedByECSPField != null)
        {
          var checkbox = (CheckboxField)managedByECSPField;
          if (checkbox.Checked)
          {
            return false;
          }
        }
      }

      return field.CanWrite;
    }
    #endregion

    #region Private Methods
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Boolean.TryParse(System.String,System.Boolean@)", Justification = "The default value is fine.")]
    private void BuildFieldRepresentationCollection()
    {
      foreach (var section in this.Sections)
      {
        // Section matching ignores case and surrounding spaces. Exclusion matching is
        // case-sensitive, so 'name' does not exclude a field called 'Name'.
        IEnumerable<TemplateFieldItem> collectionByKey = this.Template.Fields.Where(f => (f.Section.Name.Equals(section.Trim(), StringComparison.OrdinalIgnoreCase)) && ((this.Exclusions != null) && (!this.Exclusions.Contains(f.Name))));
        if (collectionByKey != null)
        {
          foreach (TemplateFieldItem item in collectionByKey)
          {
            FieldRepresentation collectionItem = new FieldRepresentation { Name = item.Name };

            // Template-level rights are defaults, and the item's field rights below replace them
            // when a target item exists.
            collectionItem.CanRead = item.InnerItem.Access.CanRead();
            collectionItem.CanWrite = this.IsWriteable(item);

            collectionItem.FieldType = item.Type;
            collectionItem.DisplayName = string.IsNullOrWhiteSpace(item.DisplayName) ? item.Title : item.DisplayName;

            string isRequiredValue = item.InnerItem[CommerceConstants.KnownItemIds.IsRequiredField];
            // Only the exact value '1' marks the field as required.
            collectionItem.IsRequired = isRequiredValue.Equals("1", StringComparison.OrdinalIgnoreCase);

            Field itemField = null;
            // The language-specific item takes precedence over the default item, so values appear
            // in the requested language.
            if (this.LanguageSpecificTargetItem != null)
            {
              itemField = this.LanguageSpecificTargetItem.Fields[item.Name];
            }
            else if (this.TargetItem != null)
            {
              itemField = this.TargetItem.Fields[item.Name];
            }
            
            if (itemField != null)
            {
              collectionItem.Value = itemField.Value;
              collectionItem.CanRead = itemField.CanRead;
              collectionItem.CanWrite = this.IsWriteable(itemField);
            }

            this.Fields.Add(collectionItem);
          }
        }
      }
    }

    /// <summary>
    /// Parses the exclusions.
    /// </summary>
    /// <param name="exclusionList">The exclusion list.</param>
    private void ParseExclusions(string exclusionList)
    {
      if (!string.IsNullOrWhiteSpace(exclusionList))
      {
        // Empty entries are kept. For example, 'A||B' gives three names, with an empty one in the
        // middle.
        this.fieldsToExclude = exclusionList.Split(new[] { '|' });
      }
    }

    /// <summary>
    /// Parses the sections.
    /// </summary>
    /// <param name="sections">The sections.</param>
    private void ParseSections(string sections)
    {
      if (!string.IsNullOrWhiteSpace(sections))
      {
        this.fieldSections = sections.Split(new[] { '|' });
      }

      if (this.fieldSections == null || this.fieldSections.Length == 0)
      {
        this.fieldSections = this.fieldSections ?? new string[1];
        this.fieldSections[0] = "commerce";
      }
    }

    /// <summary>
    /// Parses the write flag.
    /// </summary>
    /// <param name="writeFlag">The write flag.</param>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Boolean.TryParse(System.String,System.Boolean@)", Justification = "Default value is fine.")]
    private void ParseWriteFlag(string writeFlag)
    {
      // '1' is accepted as true, as is 'true' in any case. Any other text leaves writeable false,
      // because a failed TryParse writes false.
      if (writeFlag == "1")
      {
        this.writeable = true;
      }
      else
      {
        bool.TryParse(writeFlag, out this.writeable);
      }
    }

    /// <summary>
    /// Loads from template ID.
    /// </summary>
    /// <param name="templateId">The template ID.</param>
    /// <param name="database">The database.</param>
    private void LoadTemplateFromId(string templateId, string database)
    {
      Assert.IsNotNullOrEmpty(templateId, "templateId");
      Assert.IsNotNullOrEmpty(database, "database");

      Database targetDatabase = Factory.GetDatabase(database);
      // A missing template throws here instead of leaving Template null for the field build.
      this.Template = targetDatabase.GetTemplate(templateId);
      if (this.Template == null)
      {
        throw new ArgumentException("Template is null", "templateId");
      }
    }

    /// <summary>
    /// Loads the instance.
    /// </summary>
    /// <param name="targetId">The target id.</param>
    /// <param name="databaseName">The database name.</param>
    /// <param name="language">The language.</param>
    private void LoadInstance(string targetId, string databaseName, string language)
    {
      Assert.IsNotNullOrEmpty(databaseName, "databaseName");

      Database database = Factory.GetDatabase(databaseName);
      // ID.Parse throws on a malformed id before any item is looked up.
      this.TargetItem = database.GetItem(ID.Parse(targetId));

      var lang = Language.Parse(language);
      this.LanguageSpecificTargetItem = database.GetItem(ID.Parse(targetId), lang);

      if (this.TargetItem == null)
      {
        throw new ArgumentException("Item does not exist for targetId", "targetId");
      }
      // ReadAll loads all of the item's fields into its collection before the form is built.
      this.TargetItem.Fields.ReadAll();

      // The language version may be null, in which case the values come from TargetItem.
      if (this.LanguageSpecificTargetItem != null)
      {
        this.LanguageSpecificTargetItem.Fields.ReadAll();
      }
    }

    #endregion
  }
}
