#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    /// <summary>
    /// A relationship to create; IsReciprocal "Two-way" makes it a relationship of both items.
    /// </summary>
    public class BulkCreateRelationship : IRelationship
    {
        public string ItemId { get; set; }

        public string TargetItemId { get; set; }

        public string RelationshipName { get; set; }

        public string Description { get; set; }

        public int Rank { get; set; }

        public string IsReciprocal { get; set; }
    }
}
