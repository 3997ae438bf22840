// Stand-in for the host platform's item base class: what every item offers, its fields by name and value.
using Sitecore.Data.Fields;

namespace Sitecore.Data.Items
{
    public abstract class BaseItem
    {
        public abstract FieldCollection Fields { get; }
    }
}
