namespace Sitecore.Commerce.UX.Merchandising
{
    using System.Collections.Generic;
    using Sitecore.Data.Items;

    /// <summary>
    /// Field definitions are equal when their IDs are.
    /// </summary>
    public class TemplateFieldItemComparer : IEqualityComparer<TemplateFieldItem>
    {
        /// <summary>
        /// Compares two fields by ID.
        /// </summary>
        /// <param name="x">The first field.</param>
        /// <param name="y">The second field.</param>
        /// <returns>True when both are the same field.</returns>
        public bool Equals(TemplateFieldItem x, TemplateFieldItem y)
        {
            return ReferenceEquals(x, y) || (x != null && y != null && x.ID == y.ID);
        }

        /// <summary>
        /// The hash of the field's ID.
        /// </summary>
        /// <param name="obj">The field.</param>
        /// <returns>The hash code.</returns>
        public int GetHashCode(TemplateFieldItem obj)
        {
            return obj.ID.GetHashCode();
        }
    }
}
