namespace Sitecore.Commerce.UX.Merchandising
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Sitecore.Commerce.Connect.CommerceServer;
  using Sitecore.Commerce.Connect.CommerceServer.Catalog;
  using global::CommerceServer.Core.Catalog;
  using Sitecore.Data.Items;

  /// <summary>
  /// The CommerceRankItem class
  /// </summary>
  public class CommerceRankItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CommerceRankItem"/> class.
    /// </summary>
    /// <param name="item">Product or Category</param>
    public CommerceRankItem(Item item)
    {
      // The content database name is what the template inheritance check below uses to resolve
      // templates.
      var db = Sitecore.Context.ContentDatabase.Name;

      itemId = item.ID.ToString();
      TargetCatalog = item["CatalogName"];
      DisplayName = item.DisplayName;
      // The item name fills CategoryName, ProductID and VariantID alike, so which one applies
      // depends on the kind of item.
      CategoryName = item.Name;
      ProductID = item.Name;
      VariantID = item.Name;
      // Anything not derived from the commerce product template is classed as a Category,
      // including unrelated templates.
      CategoryOrProduct = item.TemplateID.IsTemplateDerivedFromCommerceTemplate(db, CommerceConstants.KnownTemplateIds.CommerceProductTemplate) ? "Product" : "Category";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommerceRankItem"/> class using relationship data.
    /// </summary>
    /// <param name="relationship">Commerce Relationship</param>
    public CommerceRankItem(CatalogRelationshipsDataSet.CatalogRelationship relationship)
    {
      // Relationship rows have no Sitecore item, so a fresh braced GUID stands in as a
      // per-instance id; it differs on every construction and cannot be used to find the same
      // relationship again.
      itemId = "{" + Guid.NewGuid() + "}";
      DisplayName = relationship.DisplayName;
      Rank = relationship.Rank;
      RelationshipName = relationship.RelationshipName;
      TargetCatalog = relationship.TargetCatalogName;
      CategoryName = relationship.TargetCategoryName;
      // VariantID and CategoryOrProduct stay null on this path, and IsDirty starts false.
      ProductID = relationship.TargetProductId;
    }

    /// <summary>
    /// Default constructor for CommerceRankItem
    /// </summary>
    public CommerceRankItem()
    {
    }

    /// <summary>
    /// Gets or sets the Rank for this item.
    /// </summary>
    /// <value><c>Rank</c> Relationship Rank.</value>
    public int Rank { get; set; }

    /// <summary>
    /// Gets or sets a value indicating if the Rank of this item, has been changed from its original value.
    /// </summary>
    /// <value>
    /// <c>true</c> if [item is dirty]; otherwise, <c>false</c>.
    /// </value>
    public bool IsDirty { get; set; }

    /// <summary>
    /// Gets or sets the itemId.
    /// </summary>
    /// <value>The itemId.</value>
    [SuppressMessage(
          "Microsoft.StyleCop.CSharp.NamingRules",
          "SA1300:ElementMustBeginWithUpperCaseLetter")]
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1709:IdentifiersShouldBeCasedCorrectly",
        MessageId = "item",
        Justification = "Needs this casing to work with list")]
    public string itemId { get; set; }

    /// <summary>
    /// Gets or sets the CategoryOrProduct.
    /// </summary>
    /// <value>The CategoryOrProduct.</value>
    public string CategoryOrProduct { get; set; }

    /// <summary>
    /// Gets or sets the name of the relationship
    /// </summary>
    /// <value>The name of the relationship.</value>
    public string RelationshipName { get; set; }

    /// <summary>
    /// Gets or sets the target catalog.
    /// </summary>
    /// <value>The target catalog.</value>
    public string TargetCatalog { get; set; }

    /// <summary>
    /// Gets or sets the Display Name.
    /// </summary>
    /// <value>The display name.</value>
    public string DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the name of the category.
    /// </summary>
    /// <value>The name of the category.</value>
    public string CategoryName { get; set; }

    /// <summary>
    /// Gets or sets the product.
    /// </summary>
    /// <value>The product.</value>
    public string ProductID { get; set; }

    /// <summary>
    /// Gets or sets the variant.
    /// </summary>
    /// <value>The variant.</value>
    public string VariantID { get; set; }
  }
}
