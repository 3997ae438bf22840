// Stand-in for the host platform's field validators: each field definition item lists, per mode, the ids of its
// validation rule items (field "<mode> Validation Rules", e.g. "Gutter Validation Rules", ids separated by '|');
// a rule item names the validator class (field "Type") and its parameters (field "Parameters", a query string).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Data.Validators
{
    public enum ValidatorsMode
    {
        Gutter,
        ValidateButton,
        ValidatorBar,
        Workflow,
    }

    public enum ValidatorResult
    {
        Valid,
        Suggestion,
        Warning,
        Error,
        CriticalError,
        FatalError,
    }

    /// <summary>
    /// One rule on one field; Text holds the message of the last failed check.
    /// </summary>
    public abstract class BaseValidator
    {
        public ID FieldID { get; set; }

        public string Text { get; set; }

        public NameValueCollection Parameters { get; set; } = new NameValueCollection();
    }

    public class ValidatorCollection : List<BaseValidator>
    {
    }

    public static class ValidatorManager
    {
        /// <summary>
        /// A validator for each rule that the item's field definitions list for the mode, in field order.
        /// </summary>
        public static ValidatorCollection BuildValidators(ValidatorsMode mode, Item item)
        {
            var validators = new ValidatorCollection();
            foreach (var field in item.Template.Fields)
            {
                foreach (var ruleId in field.InnerItem[mode + " Validation Rules"].Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(ID.IsID))
                {
                    var rule = item.Database.GetItem(new ID(ruleId));
                    if (rule == null)
                        continue;
                    var validator = (BaseValidator)Activator.CreateInstance(Factory.GetType(rule["Type"]));
                    validator.FieldID = field.ID;
                    validator.Parameters = HttpUtility.ParseQueryString(rule["Parameters"]);
                    validators.Add(validator);
                }
            }

            return validators;
        }
    }
}
