// Stand-in for the item web service's client model: one item as a flat map of names to values.
using System.Collections.Generic;

namespace Sitecore.Services.Core.Model
{
    public class ItemModel : Dictionary<string, object>
    {
    }
}
