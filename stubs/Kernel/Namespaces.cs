// Stand-in for host platform namespaces that part 001 imports without using a type (Sitecore.Data.Managers,
// Sitecore.Resources.Media).
namespace Sitecore.Data.Managers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Resources.Media
{
    internal static class NamespaceMarker
    {
    }
}
