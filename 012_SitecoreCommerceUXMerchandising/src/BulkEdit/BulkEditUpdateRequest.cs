#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The JSON body of a workspace save: the items to save, grouped by language.
    /// </summary>
    public class BulkEditUpdateRequest
    {
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Required for serialization/deserialization")]
        public List<BulkEditLanguageItems> ItemsToSaveByLanguage { get; set; }
    }
}
