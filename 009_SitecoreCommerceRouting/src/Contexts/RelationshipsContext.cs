/*
 * Collects relationships for a route as a context extension. Both AddDirectRelationship overloads
 * record a direct, non-excluded link that uses the same name on both sides. They take the source
 * type from fromEntity.GetType().ToString(), which is the full namespace-qualified runtime type
 * name. Duplicates are not checked, so adding the same pair twice stores two entries.
 */
using System.Collections.Generic;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Contexts
{
    public class RelationshipsContext : CommerceContext
    {
        private readonly List<CommerceRelationship> _relationships = new List<CommerceRelationship>();
        public List<CommerceRelationship> Relationships => _relationships;

        /// <summary>
        /// Only the target's id and caller-given type are stored; ToEntities stays empty, so code
        /// needing the target object must look it up by ToId.
        /// </summary>
        public void AddDirectRelationship(string relationshipName, CommerceEntity fromEntity, string toEntityId, string toEntityType)
        {
            var relationship = new CommerceRelationship
            {
                FromRelationshipName = relationshipName,
                ToRelationshipName = relationshipName,
                FromId = fromEntity.Id,
                ToId = toEntityId,
                FromEntityType = fromEntity.GetType().ToString(),
                ToEntityType = toEntityType,
                IsDirectRelation = true,
                IsExcludedRelation = false
            };

            relationship.FromEntities.Add(fromEntity);

            _relationships.Add(relationship);
        }

        /// <summary>
        /// Here both objects are attached, and ToEntityType is the target's full runtime type name,
        /// e.g. "Sitecore.Commerce.Routing.Models.CommerceProduct".
        /// </summary>
        public void AddDirectRelationship(string relationshipName, CommerceEntity fromEntity, CommerceEntity toEntity)
        {
            var relationship = new CommerceRelationship
            {
                FromRelationshipName = relationshipName,
                ToRelationshipName = relationshipName,
                FromId = fromEntity.Id,
                ToId = toEntity.Id,
                FromEntityType = fromEntity.GetType().ToString(),
                ToEntityType = toEntity.GetType().ToString(),
                IsDirectRelation = true,
                IsExcludedRelation = false
            };

            relationship.FromEntities.Add(fromEntity);
            relationship.ToEntities.Add(toEntity);

            _relationships.Add(relationship);
        }
    }
}
