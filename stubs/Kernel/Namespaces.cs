// Stand-in for a host platform namespace that part 001 imports without using a type (Sitecore.Resources.Media).
namespace Sitecore.Resources.Media
{
    internal static class NamespaceMarker
    {
    }
}
