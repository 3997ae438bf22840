/*
 * Validates catalog form input by writing it into a temporary Sitecore item, running that item's
 * gutter validators, then deleting it. ValidateItem gathers errors only from CatalogFieldValidator
 * instances that don't return Valid, keyed by field name. ValidateInventoryCatalog and
 * ValidateInventorySku each create the item under a fixed parent from a fixed template. Each then
 * copies form values inside one BeginEdit/EndEdit block, validates and deletes. Both use the same
 * parent and a fixed item name per method.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Data.Items;
using Sitecore.Data.Validators;
using System.Web.Mvc;
using CommerceServer.Core.Catalog;

namespace Sitecore.Commerce.UX.Merchandising
{
  public static class ValidationHelper
  {
    public static List<ValidationError> ValidateItem(Item item)
    {
      Assert.IsNotNull(item, "Item is null");

      var errors = new List<ValidationError>();

      ValidatorCollection validators = ValidatorManager.BuildValidators(ValidatorsMode.Gutter, item);

      foreach (BaseValidator validator in validators)
      {
        // Validators of any other type are ignored, even ones that would fail.
        var catalogValidator = validator as CatalogFieldValidator;

        if (catalogValidator != null && (catalogValidator.ValidateItem(item) != ValidatorResult.Valid))
        {
          // validator.FieldID resolves to the field definition item. Its Name becomes ControlId,
          // so errors line up with form keys named after fields.
          Item field = Context.ContentDatabase.GetItem(validator.FieldID);

          var errorData = new ValidationError
          {
              ControlId = field.Name,
              ErrorMessage = validator.Text
          };
          errors.Add(errorData);
        }
      }

      return errors;
    }

    public static List<ValidationError> ValidateInventoryCatalog(FormCollection collection)
    {
      Assert.IsNotNull(collection, "collection");

      const string CatalogTemplateId = "{C5E8C469-5580-4755-93C5-F62E11D014A5}";
      const string TemporaryItemsParentId = "{C41A29F7-1A68-485E-A480-BA35708F0031}";

      Database db = Context.ContentDatabase;
      Item parentItem = db.GetItem(TemporaryItemsParentId);
      TemplateItem temporaryItemTemplate = db.GetTemplate(new ID(CatalogTemplateId));

      var temporaryItemName = "Inventory Catalog Validation Item";

      // The item is really created in the content database. Delete runs only if every step before
      // it returns normally.
      Item itemToValidate = parentItem.Add(temporaryItemName, temporaryItemTemplate);

      // Copy values from form into item for validation
      var fieldValues = new List<KeyValuePair<string, string>>();
      string[] allKeys = collection.AllKeys;
      foreach (string key in allKeys)
      {
        // associatedCatalogs is left out of the copy. Other keys with no matching field are
        // skipped by the null check below.
        if (key != "associatedCatalogs")
        {
          fieldValues.Add(new KeyValuePair<string, string>(key, collection[key]));
        }
      }

      // Field writes must happen between BeginEdit and EndEdit to be stored on the item.
      itemToValidate.Editing.BeginEdit();

      foreach (KeyValuePair<string, string> keyValue in fieldValues)
      {
        if (itemToValidate.Fields[keyValue.Key] != null)
        {
          itemToValidate.Fields[keyValue.Key].Value = keyValue.Value;
        }
      }

      itemToValidate.Editing.EndEdit();

      // Runs after EndEdit so the validators see the saved values.
      List<ValidationError> validationResult = ValidateItem(itemToValidate);

      itemToValidate.Delete();

      return validationResult;
    }

    /// <summary>
    /// Unlike the catalog variant, this one takes its values from
    /// InventoryHelper.ExtractInventoryProperties. It stores InventoryStatus as a number in the
    /// Status field, normalizes datetime fields, and then forces values into three identity fields.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Enum.TryParse<CommerceServer.Core.Catalog.StockStatus>(System.String,CommerceServer.Core.Catalog.StockStatus@)", Justification = "Default value is fine.")]
    public static List<ValidationError> ValidateInventorySku(FormCollection collection)
    {
      Assert.IsNotNull(collection, "collection");

      const string InventoryTemplateId = "{A42418BC-E80E-4DF6-BB19-9E60D6A4D346}";
      const string TemporaryItemsParentId = "{C41A29F7-1A68-485E-A480-BA35708F0031}";

      Database db = Context.ContentDatabase;
      Item parentItem = db.GetItem(TemporaryItemsParentId);
      TemplateItem temporaryItemTemplate = db.GetTemplate(new ID(InventoryTemplateId));

      var temporaryItemName = "Inventory Sku Validation Item";

      Item itemToValidate = parentItem.Add(temporaryItemName, temporaryItemTemplate);

      // Copy values from form into item for validation
      List<KeyValuePair<string, string>> fieldValues = InventoryHelper.ExtractInventoryProperties(collection);

      itemToValidate.Editing.BeginEdit();

      foreach (KeyValuePair<string, string> keyValue in fieldValues)
      {
        // Every other extracted key must name a field on the template, since Fields[key] is used
        // without a null check. A status text that fails to parse leaves stockStatus at
        // default(StockStatus), and that value's integer is stored.
        if (keyValue.Key == "InventoryStatus")
        {
          StockStatus stockStatus;
          Enum.TryParse(keyValue.Value, out stockStatus);

          itemToValidate.Fields["Status"].Value = Convert.ToString(Convert.ToInt32(stockStatus, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }
        else if (itemToValidate.Fields[keyValue.Key].Type.Equals("datetime", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(keyValue.Value))
        {
          // A date with no time part gets midnight appended, so "20240115" becomes
          // "20240115T000000"; a value already containing "T" is written as it is.
          if (!keyValue.Value.Contains("T"))
          {
            itemToValidate.Fields[keyValue.Key].Value = keyValue.Value + "T000000";
          }
          else
          {
            itemToValidate.Fields[keyValue.Key].Value = keyValue.Value;
          }
        }
        else
        {
          itemToValidate.Fields[keyValue.Key].Value = keyValue.Value;
        }
      }
      // Fake field values into required validators
      itemToValidate.Fields["SkuId"].Value = "ProductId";
      // These are assigned after the form loop, so they overwrite any submitted SkuId,
      // SkuVariantId or InventoryCatalogName.
      itemToValidate.Fields["SkuVariantId"].Value = "VariantId";
      itemToValidate.Fields["InventoryCatalogName"].Value = "***********";

      itemToValidate.Editing.EndEdit();

      List<ValidationError> validationResult = ValidateItem(itemToValidate);

      // This removes the temporary item the same way ValidateInventoryCatalog does.
      itemToValidate.Delete();

      return validationResult;
    }
  }
}
