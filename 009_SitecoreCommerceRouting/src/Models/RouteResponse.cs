/*
 * Declares RouteResponse, a type with no members.
 */
namespace Sitecore.Commerce.Routing.Models
{
    public class RouteResponse
    {
    }
}
