/*
 * One named entry whose per-locale values are pairs in a list, so repeated locales are kept in
 * insertion order.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
	public class LocalizedListItem<T>
	{
        private readonly List<KeyValuePair<string /* locale */, T /* value */>> _list = new List<KeyValuePair<string, T>>();
		public string Name { get; set; }
		public List<KeyValuePair<string, T>> List => _list;
    }
}
