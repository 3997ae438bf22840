/*
 * Base type of CommerceContext, carrying item ids and a display name.
 */
namespace Sitecore.Commerce.Routing
{
    public class SitecoreItem
    {
        public string SitecoreItemId { get; set; }
        public string DisplayName { get; set; }
        public string ExternalId { get; set; }
    }
}
