using Sitecore.Pipelines;
using Sitecore.Pipelines.GetContentEditorWarnings;

namespace Example
{
    /// <summary>
    /// warnings: does the host's part when the content editor shows an item: runs the getContentEditorWarnings
    /// pipeline and returns the warnings its processors added.
    /// </summary>
    public static class WarningsCommand
    {
        public static object Run(string[] args)
        {
            var warnings = new GetContentEditorWarningsArgs();
            CorePipeline.Run("getContentEditorWarnings", warnings);
            return warnings.Warnings;
        }
    }
}
