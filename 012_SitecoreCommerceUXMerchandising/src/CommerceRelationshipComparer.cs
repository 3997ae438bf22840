namespace Sitecore.Commerce.UX.Merchandising
{
    using System.Collections.Generic;

    /// <summary>
    /// Helps order commernce relationships by rank
    /// </summary>
    public class CommerceRelationshipComparer : IComparer<CommerceRankItem>
    {
        /// <summary>
        /// Compares two commerce relationships by rank
        /// </summary>
        /// <param name="x">the first commerce relationship</param>
        /// <param name="y">the second commerce relationship</param>
        /// <returns>Greater than 0 if the first relationship is greater. 0 if they are equal. Less than 0 if the second relationship is greater</returns>
        public int Compare(CommerceRankItem x, CommerceRankItem y)
        {
            // Sorts ascending by Rank, so rank 1 comes before rank 5. Equal ranks compare as 0,
            // and a null item throws.
            return x.Rank.CompareTo(y.Rank);
        }
    }
}
