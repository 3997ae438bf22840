/*
 * Names the two export modes a route context can carry: incremental or full.
 */
namespace Sitecore.Commerce.Routing.Contexts
{
    public enum ExportTypes
    {
        Incremental,
        Full
    }
}
