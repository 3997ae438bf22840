namespace Sitecore.Commerce.UX.Merchandising
{
    /// <summary>
    /// Defines the GeneralDynamicFormRendering class, used by
    /// the general renderings.
    /// </summary>
    public class GeneralDynamicFormRendering : DynamicFormRendering
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralDynamicFormRendering"/> class.
        /// </summary>
        /// <param name="dataSource">The data source for control mappings.</param>
        /// <param name="targetId">The target identifier.</param>
        /// <param name="template">The template.</param>
        /// <param name="sections">Fields to show in this rendering.</param>
        /// <param name="write">The write flag.</param>
        /// <param name="exclusionList">The exclusion list.</param>
        /// <param name="totalColumnWidth">The total column width.</param>
        /// <param name="language">The language.</param>
        /// <param name="databaseName">The database name.</param>
        public GeneralDynamicFormRendering(string dataSource, string targetId, string template, string sections, string write, string exclusionList, string totalColumnWidth, string language, string databaseName = "master")
        {
            // The database defaults to "master" when the caller passes none.
            this.Helper.InitializeHelper(exclusionList, sections, write, template, targetId, databaseName, language, dataSource);
            this.ParseColumnWidth(totalColumnWidth);
        }
    }
}
