using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource;
using Sitecore.Cintel.Commons;
using Sitecore.Cintel.Endpoint.Transfomers;
using Sitecore.Configuration;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// Class for handling transform operations on values
    /// </summary>
    public class CommerceTransformer : IIntelResultTransformer, IResultTransformer<System.Data.DataTable>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommerceTransformer"/> class
        /// </summary>
        public CommerceTransformer()
        {
            // Passing true makes the factory throw if the config node is missing; "as" leaves the
            // property null if the node builds another type.
            this.ResultSetExtender = Factory.CreateObject("experienceProfile/resultTransformExtenders/customExtender", true) as CustomResultSetExtender;
        }

        /// <summary>
        /// Gets the result set extender.
        /// </summary>
        /// <value>The result set extender.</value>
        public CustomResultSetExtender ResultSetExtender { get; protected set; }

        /// <summary>
        /// Implements the abstract property for casting and converting the raw results into our supported object set
        /// </summary>
        /// <param name="resultSet"> The Result </param>
        /// <returns> The refactoredResult </returns>
        public virtual object Transform(ResultSet<System.Data.DataTable> resultSet)
        {
            // Returns the result set unchanged; no rows or columns are altered here.
            return resultSet;
        }
    }
}
