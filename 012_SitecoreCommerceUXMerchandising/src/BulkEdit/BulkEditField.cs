#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    /// <summary>
    /// One field value of a bulk edit; the identifier is a field ID, a field name, or the name column ID.
    /// </summary>
    public class BulkEditField
    {
        public string FieldIdentifier { get; set; }

        public string FieldValue { get; set; }
    }
}
