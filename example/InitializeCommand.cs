using System.Linq;
using Sitecore.Analytics.Data.DataAccess.MongoDb;
using Sitecore.Pipelines;

namespace Example
{
    /// <summary>
    /// initialize: does the host's part at its start: runs the initialize pipeline and returns the model extensions
    /// then registered with the analytics data mapper.
    /// </summary>
    public static class InitializeCommand
    {
        public static object Run(string[] args)
        {
            CorePipeline.Run("initialize", new PipelineArgs());
            return new { ModelExtensions = MongoDbObjectMapper.Instance.ModelExtensions.Select(t => t.FullName) };
        }
    }
}
