/*
 * Catalog entity with a root category, child products and its own relationship list. Relationships
 * are kept locally rather than in a RelationshipsContext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceCatalog : CommerceEntity
    {
        public CommerceCategory RootCategory { get; set; }
        private readonly List<CommerceProduct> _childProducts  = new List<CommerceProduct>();
        public List<CommerceProduct> ChildProducts => _childProducts;
        private readonly List<CommerceRelationship> _relationships = new List<CommerceRelationship>();
        public List<CommerceRelationship> Relationships => _relationships;

        public string Name { get; set; }
        public Localized<string> DisplayName { get; set; }
        public DateTime LastModified { get; set; }
        public string Locale { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Currency { get; set; }
        public string WeightMeasuringUnits { get; set; }
        public string DefaultLanguage { get; set; }
        public string ReportingLanguage { get; set; }
        public string Languages { get; set; }
        public DateTime PublishedOn { get; set; }

        /// <summary>
        /// Matches relationships whose ToId is this catalog's Id and whose ToRelationshipName
        /// equals the argument. For example, with Id "C1", an entry {ToId "C1", ToRelationshipName
        /// "ParentCatalog"} is returned for "ParentCatalog". It returns a new list, empty when
        /// nothing matches.
        /// </summary>
        public List<CommerceRelationship> GetFromRelationships(string relationshipName)
        {
            var relationships = _relationships.Where(p => (p.ToId == Id) && p.ToRelationshipName == relationshipName).ToList();

            return relationships;
        }
    }
}
