using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Endpoints;

namespace Sitecore.Commerce.Routing.Models
{
    /// <summary>
    /// A route step that adds a ChildRoutes string to the inherited step settings.
    /// </summary>
    public class CommerceRouteStepChild : CommerceRouteStep
    {
        public string ChildRoutes { get; set; }
    }
}
