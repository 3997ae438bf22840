/*
 * Product that also holds its variants, in a list created with it and filled in place.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceProductMaster : CommerceProduct
    {
	    private readonly List<CommerceProductVariant> _variants = new List<CommerceProductVariant>();
	    public List<CommerceProductVariant> Variants => _variants;        
    }
}
