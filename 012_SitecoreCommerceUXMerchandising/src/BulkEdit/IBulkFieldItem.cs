#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;

    /// <summary>
    /// An item of a bulk edit with the field values to write: field ID, field name, or the name column.
    /// </summary>
    public interface IBulkFieldItem
    {
        string ItemId { get; set; }

        List<BulkEditField> Fields { get; set; }
    }
}
