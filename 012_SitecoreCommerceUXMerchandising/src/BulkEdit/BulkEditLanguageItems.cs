#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// The items to save in one language (a culture name such as en-US).
    /// </summary>
    public class BulkEditLanguageItems
    {
        public string Language { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Required for serialization/deserialization")]
        public List<BulkEditItem> ItemsToUpdate { get; set; }
    }
}
