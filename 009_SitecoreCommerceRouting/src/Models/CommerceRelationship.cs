/*
 * Directed link between two entities, with names and type strings for each end.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceRelationship : CommerceEntity
    {
	    public string RelationshipType { get; set; }
	    public string RelationshipPath { get; set; }
	    public bool IsDirectRelation { get; set; }
	    public bool IsExcludedRelation { get; set; }
		public string FromRelationshipName { get; set; }
		public string ToRelationshipName { get; set; }
	    public string FromEntityType { get; set; }
	    public string ToEntityType { get; set; }
	    /// <summary>
	    /// FromId and ToId are the keys that lookups such as GetToRelationships and
	    /// GetFromRelationships match on.
	    /// </summary>
	    public string FromId { get; set; }
        public string ToId { get; set; }
        /// <summary>
        /// The entity lists may be empty when only ids are known; the id-only AddDirectRelationship
        /// leaves ToEntities empty.
        /// </summary>
        private readonly List<CommerceEntity> _fromEntities = new List<CommerceEntity> { };
        public List<CommerceEntity> FromEntities => _fromEntities;
        private readonly List<CommerceEntity> _toEntities = new List<CommerceEntity> { };
        public List<CommerceEntity> ToEntities => _toEntities;
    }
}
