#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A product or category of a bulk edit: its fields, its variants and its relationship changes.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Required for serialization/deserialization")]
    public class BulkEditItem : IBulkFieldItem
    {
        public string ItemId { get; set; }

        public List<BulkEditField> Fields { get; set; }

        public List<BuildEditVariant> EditVariants { get; set; }

        public List<BulkCreateRelationship> CreateRelationships { get; set; }

        public List<BulkEditRelationship> EditRelationships { get; set; }

        public List<BulkDeleteRelationship> DeleteRelationships { get; set; }
    }
}
