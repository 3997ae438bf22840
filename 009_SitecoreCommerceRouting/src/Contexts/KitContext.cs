/*
 * Context extension carrying one product's kit settings as plain strings and a flag; nothing here
 * parses them.
 */
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Contexts
{
    public class KitContext : CommerceContext
    {
        public bool DissambleAtRegister { get; set; }
        public string KitLineDefinitions { get; set; }
        public string KitLineProductToVariantMap { get; set; }
        public string KitVariantToComponentMap { get; set; }
        public string ProductId { get; set; }
    }
}
