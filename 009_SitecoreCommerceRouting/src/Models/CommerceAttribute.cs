/*
 * Data holder for one attribute's search and indexing flags, data type and mapped name, with a
 * per-culture display name; nothing checks that the flags are consistent with each other.
 */
namespace Sitecore.Commerce.Routing.Models
{
    public class CommerceAttribute
    {
        public string Name { get; set; }
        public Localized<string> DisplayName { get; set; }
        public bool IsSearchable { get; set; }
        public bool IsRetrievable { get; set; }
        public bool IsQueryable { get; set; }
        public bool IsRefinable { get; set; }
        public bool IsSortable { get; set; }
        public bool IsMultiValue { get; set; }
        public bool IsTokenNormalization { get; set; }
        public bool IsCompleteMatch { get; set; }
        public string DataType { get; set; }
        public string MapToName { get; set; }
        public bool IsPreExisting { get; set; }
        public bool IsVariantAttribute { get; set; }
    }
}
