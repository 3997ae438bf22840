/*
 * Named, identified extension with a list of properties. Each property carries only a name, and
 * the list is created with the instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class ModelExtension
    {
	    private readonly List<ModelExtensionProperty> _properties = new List<ModelExtensionProperty>();

		public string Name {get; set;}
		public string Id { get; set; }
		public List<ModelExtensionProperty> Properties => _properties;
    }

    public class ModelExtensionProperty
    {
        public string Name { get; set; }
    }
}
