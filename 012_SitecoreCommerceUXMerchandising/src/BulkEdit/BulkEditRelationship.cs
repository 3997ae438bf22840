#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    /// <summary>
    /// A relationship whose description and rank change.
    /// </summary>
    public class BulkEditRelationship : IRelationship
    {
        public string ItemId { get; set; }

        public string TargetItemId { get; set; }

        public string RelationshipName { get; set; }

        public string Description { get; set; }

        public int Rank { get; set; }
    }
}
