/*
 * Abstract base for mappers that turn one untyped object into another.
 */
namespace Sitecore.Commerce.Routing.Mappers
{
    public abstract class BaseMapper
    {
        public abstract object Map(object inObject);
    }
}
