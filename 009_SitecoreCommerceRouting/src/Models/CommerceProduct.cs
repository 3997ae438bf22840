/*
 * Product entity with category ids, base and translated properties, and a property dictionary. Its
 * lists are created with the instance and exposed for filling in place. GetToRelationships reads
 * the route context's RelationshipsContext and CatalogContext to find this product's links to
 * other products in a given catalog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceProduct : CommerceEntity
    {
        private readonly List<string> _categoryIds = new List<string>();
		private readonly List<string> _relatedCategoryIds = new List<string>();
		private readonly List<KeyValuePair<string, string>> _baseProperties = new List<KeyValuePair<string, string>>();
        private readonly LocalizedList<string> _translatedProperties = new LocalizedList<string>();
		private readonly Dictionary<string, object> _dynamicsProductProperties = new Dictionary<string, object>();

		public CommerceContext CommerceContext { get; set; }

		public List<string> CategoryIds => _categoryIds;
        public List<KeyValuePair<string, string>> BaseProperties => _baseProperties;
        public LocalizedList<string> TranslatedProperties => _translatedProperties;
	    public string Name { get; set; }
        public string Definition { get; set; }
        public string ProductId { get; set; }
        public bool UseCategoryPricing { get; set; }
        public string PrimaryParentCategory { get; set; }
        public Money ListPrice { get; set; }
        public Money AdjustedPrice { get; set; }
        public DateTime LastModified { get; set; }
        public string Images { get; set; }
		public DateTime IntroductionDate { get; set; }
        public string ItemNumber { get; set; }
        public string Action { get; set; }
        public bool OnSale { get; set; }
        public bool IsKit { get; set; }
        public string KitComposition { get; set; }
		public Dictionary<string, object>  DynamicsProductProperties => _dynamicsProductProperties;
		public List<string> RelatedCategoryIds => _relatedCategoryIds;

		/// <summary>
		/// Keeps relationships that start at this product, whose target is a product in the
		/// CatalogContext, and whose target has a "ParentCatalog" relationship to catalogId. For
		/// example, with P1→P2 and P2→C1 named "ParentCatalog", a call on P1 with "C1" returns
		/// P1→P2, and with "C2" returns an empty list.
		/// </summary>
		public List<CommerceRelationship> GetToRelationships(RouteContext routeContext, string catalogId)
		{
			// GetContext creates and registers an empty RelationshipsContext when none exists, so
			// the result is then empty.
			var relationshipsContext = routeContext.GetContext<RelationshipsContext>();

			var relationships = relationshipsContext.Relationships.Where(p => (p.FromId == Id)).ToList();

			var result = new List<CommerceRelationship>();

			foreach (var listItem in relationships)
			{
				// The lookup runs once per candidate; a missing CatalogContext is created empty on
				// the first call, so no candidate passes.
				if (routeContext.GetContext<CatalogContext>().Products.Any(p => (p.Id == listItem.ToId)))
				{
					if (relationshipsContext.Relationships.Any(p => (p.FromId == listItem.ToId) && (p.ToRelationshipName == "ParentCatalog") && (p.ToId == catalogId)))
					{
						result.Add(listItem);
					}
				}
			}

			return result;
		}
    }
}
