/*
 * Records a save's outcome; every error overload funnels into AddErrorMessagesForItem, which
 * creates the per-language and per-item buckets on first use, so callers never have to create them
 * first.
 */
#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;

    /// <summary>
    /// The answer to a workspace save: its status, warnings, and the validation errors by language and item ID.
    /// </summary>
    public class BulkEditUpdateResponse
    {
        public string Status { get; set; }

        public List<string> Warnings { get; } = new List<string>();

        /// <summary>
        /// Outer key is the language, inner key the item ID; for example, an error for item A in
        /// en-US is stored in Errors["en-US"]["A"].
        /// </summary>
        public Dictionary<string, Dictionary<string, List<ValidationError>>> Errors { get; } = new Dictionary<string, Dictionary<string, List<ValidationError>>>();

        public void AddErrorMessageForItem(string language, string itemId, string message)
        {
            this.AddErrorMessageForItem(language, itemId, new ValidationError { ErrorMessage = message });
        }

        public void AddErrorMessageForItem(string language, string itemId, ValidationError error)
        {
            this.AddErrorMessagesForItem(language, itemId, new List<ValidationError> { error });
        }

        public void AddErrorMessagesForItem(string language, string itemId, List<ValidationError> errors)
        {
            Dictionary<string, List<ValidationError>> languageErrors;
            if (!this.Errors.TryGetValue(language, out languageErrors))
            {
                this.Errors[language] = languageErrors = new Dictionary<string, List<ValidationError>>();
            }

            List<ValidationError> itemErrors;
            if (!languageErrors.TryGetValue(itemId, out itemErrors))
            {
                languageErrors[itemId] = itemErrors = new List<ValidationError>();
            }

            // This appends rather than replaces: two calls for the same language and item leave
            // the errors of both calls in one list, in call order.
            itemErrors.AddRange(errors);
        }
    }
}
