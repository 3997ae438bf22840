/*
 * Ordered list of named entries, each holding per-locale values.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
	public class LocalizedList<T>
    {
	    private readonly List<LocalizedListItem<T>> _list = new List<LocalizedListItem<T>>();

		public List<LocalizedListItem<T>> List => _list;

		/// <summary>
		/// Always appends a new entry, even if the name exists, and returns it for the caller to
		/// fill.
		/// </summary>
		public LocalizedListItem<T> Add(string name)
		{
			var listItem = new LocalizedListItem<T> { Name = name };
			_list.Add(listItem);
			return listItem;
		}
	}
}
