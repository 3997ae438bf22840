/*
 * Variant entity with its own id, price, images, rank and property collections. It derives from
 * CommerceEntity, not CommerceProduct, so it does not inherit the product's fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceProductVariant : CommerceEntity
    {
        private readonly List<KeyValuePair<string, string>> _baseProperties = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<string, object> _dynamicsVariantProperties = new Dictionary<string, object>();
        private readonly LocalizedList<string> _translatedProperties = new LocalizedList<string>();
        public List<KeyValuePair<string, string>> BaseProperties => _baseProperties;
		public Dictionary<string, object>  DynamicsVariantProperties => _dynamicsVariantProperties;
	    public string VariantId { get; set; }
		public Money ListPrice { get; set; }
		public DateTime LastModified { get; set; }
		public string Images { get; set; }
		/// <summary>
		/// Rank is a string, so ordinal sorting compares text: "10" sorts before "9".
		/// </summary>
		public string Rank { get; set; }
        public LocalizedList<string> TranslatedProperties => _translatedProperties;
    }
}
