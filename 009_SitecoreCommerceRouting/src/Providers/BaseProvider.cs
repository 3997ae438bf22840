/*
 * Base for providers: a settable route context and an abstract Load that maps one object to
 * another.
 */
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Providers
{
    public abstract class BaseProvider
    {
        public virtual RouteContext RouteContext { get; set; }

        public abstract object Load(object item);
    }
}
