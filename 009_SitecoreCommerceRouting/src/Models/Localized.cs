/*
 * Per-culture values of one field, held in a dictionary keyed by culture name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
	[ExcludeFromCodeCoverage]
	public class Localized<T>
	{
		private readonly Dictionary<string, T> _localizedValues = new Dictionary<string, T>();

		public Localized()
		{
		}

		public Localized(string culture, T value)
		{
			_localizedValues.Add(culture, value);
		}

		public Dictionary<string, T> Values => _localizedValues;

		/// <summary>
		/// Dictionary.Add throws ArgumentException on a culture already present and
		/// ArgumentNullException on a null culture.
		/// </summary>
		public void Add(string culture, T value)
		{
			_localizedValues.Add(culture, value);
		}
	}
}
