/*
 * Product subtype for kits; adds no members to CommerceProduct.
 */
namespace Sitecore.Commerce.Routing.Models
{
    public class CommerceProductKit : CommerceProduct
    {
    }
}
