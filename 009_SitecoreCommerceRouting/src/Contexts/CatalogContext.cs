/*
 * Context extension holding products; the list is created once and exposed by reference, so
 * callers add to it directly.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Contexts
{
    [ExcludeFromCodeCoverage]
    public class CatalogContext : CommerceContext
    {
        private readonly List<CommerceProduct> _products = new List<CommerceProduct>();
        public List<CommerceProduct> Products => _products;
    }
}
