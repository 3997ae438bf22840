/*
 * Carries an item identifier with its list of bulk-edit fields, exposed through the IBulkFieldItem
 * interface.
 */
#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    public class BuildEditVariant : IBulkFieldItem
    {
        public string ItemId { get; set; }

        /// <summary>
        /// Left settable so serializers can assign the list; it stays null until something sets it.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Required for serialization/deserialization")]
        public List<BulkEditField> Fields { get; set; }
    }
}
