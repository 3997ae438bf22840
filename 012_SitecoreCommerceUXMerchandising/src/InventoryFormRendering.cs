namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Linq;
  using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines;
  using Sitecore.Commerce.Connect.CommerceServer.Pipelines;
  using Sitecore.Commerce.Entities;

  /// <summary>
  /// Defines the InventoryFormRendering class, used by the inventory renderings.
  /// </summary>
  public class InventoryFormRendering : DynamicFormRendering
  {
    #region Constants and Fields
    /// <summary>
    /// Template id used to build the inventory catalog form.
    /// </summary>
    private static string inventoryCatalogTemplateCommerceId = "{C5E8C469-5580-4755-93C5-F62E11D014A5}";
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="InventoryFormRendering"/> class.
    /// </summary>
    /// <param name="dataSource">The data source for control mappings.</param>
    /// <param name="itemId">The Item Id.</param>
    /// <param name="write">Indicates whether the form is writeable.</param>
    /// <param name="totalColumnWidth">Total width of the column.</param>
    public InventoryFormRendering(string dataSource, string itemId, string write, string totalColumnWidth)
    {
      this.ParseColumnWidth(totalColumnWidth);

      // An unparsable write flag skips initialization, leaving the form with no fields.
      bool writeBool = false;
      if (bool.TryParse(write, out writeBool))
      {
        string databaseName = Context.ContentDatabase.Name;
        // The listed catalog properties are excluded from the form, and language is fixed to "en".
        this.Helper.InitializeHelper("InventoryCatalogName|InventoryCatalogDescription|DateCreated|LastModified|AssociatedProductCatalogs", string.Empty, write, inventoryCatalogTemplateCommerceId, string.Empty, databaseName, "en", dataSource);
        this.LoadProperties(itemId);
      }
    }
    #endregion

    #region Private Methods

    private void LoadProperties(string itemId)
    {
      if (!string.IsNullOrWhiteSpace(itemId))
      {
        GetStockLocationRequest request = new GetStockLocationRequest();
        request.Location = itemId;
        GetStockLocationResult result = PipelineUtility.RunCommerceConnectPipeline<GetStockLocationRequest, GetStockLocationResult>("commerce.inventory.getStockLocation", request);
        if ((result != null) && (result.Location != null))
        {
          foreach (PropertyItem property in result.Location.Properties)
          {
            // Property keys match field names case-sensitively; properties without a matching
            // field are ignored.
            FieldRepresentation field = this.Helper.Fields.SingleOrDefault(f => f.Name.Equals(property.Key));
            if (field != null)
            {
              // Null property values are shown as empty strings.
              field.Value = property.Value == null ? string.Empty : property.Value.ToString();
            }
          }
        }
      }
    }
    #endregion
  }
}
