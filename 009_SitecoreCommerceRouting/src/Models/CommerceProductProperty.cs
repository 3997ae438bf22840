/*
 * Entity describing one product property: an AXName value and a variant flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceProductProperty : CommerceEntity
    {
        public string AXName { get; set; }
        public bool IsVariant { get; set; }
    }
}
