namespace Sitecore.Commerce.UX.Merchandising
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Orders relationship rows of the workspace grid by their "Rank" value, as integers.
    /// </summary>
    public class RelationshipComparer : IComparer<Dictionary<string, object>>
    {
        /// <summary>
        /// Compares two rows by rank.
        /// </summary>
        /// <param name="x">The first row.</param>
        /// <param name="y">The second row.</param>
        /// <returns>Less than 0 when the first ranks lower.</returns>
        public int Compare(Dictionary<string, object> x, Dictionary<string, object> y)
        {
            return Convert.ToInt32(x["Rank"], CultureInfo.InvariantCulture).CompareTo(Convert.ToInt32(y["Rank"], CultureInfo.InvariantCulture));
        }
    }
}
