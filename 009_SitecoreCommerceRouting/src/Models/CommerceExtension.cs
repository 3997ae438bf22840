namespace Sitecore.Commerce.Routing.Models
{
    /// <summary>
    /// Base marker for extensions.
    /// </summary>
    public class CommerceExtension
    {
    }
}
