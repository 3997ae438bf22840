using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.ContentSearch.Linq;

namespace Sitecore.Commerce.UX.Merchandising.Models
{
  /// <summary>
  /// Facet
  /// </summary>
  public class Facet
  {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the found values.
    /// </summary>
    /// <value>The found values.</value>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
    public List<FacetValue> FoundValues { get; set; }
  }
}
