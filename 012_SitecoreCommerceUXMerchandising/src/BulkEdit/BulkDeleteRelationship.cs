#pragma warning disable 1591
namespace Sitecore.Commerce.UX.Merchandising.BulkEdit
{
    /// <summary>
    /// A relationship to remove: its target (class type "Category" or another for products) and its name.
    /// </summary>
    public class BulkDeleteRelationship
    {
        public string TargetClassType { get; set; }

        public string TargetItemId { get; set; }

        public string RelationshipName { get; set; }
    }
}
