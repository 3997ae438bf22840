using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.UX.Merchandising.Models
{
  /// <summary>
  /// QueryResponse
  /// </summary>
  public class QueryResponse
  {
    /// <summary>
    /// Paged search result: Items is the current page, TotalCount the full match count across
    /// pages.
    /// </summary>
    private object[] items;
    private Facet[] facets;

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryResponse" /> class.
    /// </summary>
    /// <param name="items">The items.</param>
    /// <param name="facets">The facets.</param>
    /// <param name="totalResultCount">The total result count.</param>
    public QueryResponse(object[] items, Facet[] facets, int totalResultCount)
    {
      this.Items = items;
      this.Facets = facets;
      this.TotalCount = totalResultCount;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryResponse" /> class.
    /// </summary>
    /// <param name="items">The items.</param>
    /// <param name="totalResultCount">The total result count.</param>
    public QueryResponse(object[] items, int totalResultCount)
      : this(items, null, totalResultCount)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueryResponse"/> class.
    /// </summary>
    public QueryResponse()
    {
    }

    /// <summary>
    /// Gets or sets the total count.
    /// </summary>
    /// <value>The total count.</value>
    public int TotalCount { get; set; }

    /// <summary>
    /// Gets the result count on this page.
    /// </summary>
    /// <value>The result count.</value>
    public int ResultCount
    {
        get { return Items?.Length ?? 0; }
    }

    /// <summary>
    /// Gets the items.
    /// </summary>
    /// <value>The items.</value>
    [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This class represents a JSON response.")]
    public object[] Items
    {
      get
      {
        return this.items;
      }

      set
      {
        this.items = value;
      }
    }

    /// <summary>
    /// Gets the facets.
    /// </summary>
    /// <value>The facets.</value>
    [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "This class represents a JSON response.")]
    public Facet[] Facets
    {
      get
      {
        return this.facets;
      }

      set
      {
        this.facets = value;
      }
    }
  }
}
