namespace Sitecore.Commerce.UX.Merchandising
{
    using Sitecore.Data.Items;

    /// <summary>
    /// Item helpers of the merchandising controllers.
    /// </summary>
    public static class ItemExtensions
    {
        /// <summary>
        /// Gets the field's value, or the default when the value is empty.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="fieldName">The field name.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value or the default.</returns>
        public static string GetField(this Item item, string fieldName, string defaultValue)
        {
            var value = item[fieldName];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}

namespace Sitecore.Commerce.UX.Merchandising.Extensions
{
    /// <summary>
    /// The namespace of the merchandising extensions; the item extensions live in the parent namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
