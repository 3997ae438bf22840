using System.Data;
using Sitecore.Cintel.Commons;
using Sitecore.Configuration;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// Result set formatting for transformers that call it on the result set: each builds the configured
    /// extender, as <see cref="CommerceTransformer"/> does, and calls its method of the same name.
    /// </summary>
    public static class ResultSetExtensions
    {
        /// <summary>
        /// Adds a column with the formatted time of the source column.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public static void AddFormattedTime(this ResultSet<DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            GetExtender().AddFormattedTime(resultSet, sourceColumnName, newColumnName);
        }

        /// <summary>
        /// Adds a column with the currency text of the source column's "amount|code" value.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public static void AddConnectFormattedCurrency(this ResultSet<DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            GetExtender().AddConnectFormattedCurrency(resultSet, sourceColumnName, newColumnName);
        }

        /// <summary>
        /// Adds a column with the duration of the source column's seconds.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public static void AddDurationFromSeconds(this ResultSet<DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            GetExtender().AddDurationFromSeconds(resultSet, sourceColumnName, newColumnName);
        }

        private static CustomResultSetExtender GetExtender()
        {
            return Factory.CreateObject("experienceProfile/resultTransformExtenders/customExtender", true) as CustomResultSetExtender;
        }
    }
}
