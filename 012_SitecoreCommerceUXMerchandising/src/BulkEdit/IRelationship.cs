#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    /// <summary>
    /// A relationship of a bulk edit from the item to the target item.
    /// </summary>
    public interface IRelationship
    {
        string ItemId { get; set; }

        string TargetItemId { get; set; }

        string RelationshipName { get; set; }

        string Description { get; set; }

        int Rank { get; set; }
    }
}
