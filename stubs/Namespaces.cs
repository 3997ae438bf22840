// Namespaces of the host platform, its content search, client UI and commerce framework that parts 012, 005 and 001
// import and use nothing from: each holds one internal marker so that the imports compile.
namespace Sitecore.Data.Engines
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Managers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Pipelines.CreateItem
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Publishing
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Text
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.ContentSearch.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Mvc.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Speak.Applications
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Commerce.Services.Catalog
{
    internal static class NamespaceMarker
    {
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines.Arguments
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
