/*
 * Extension helpers on a pipeline context. One fetches the IDynamicsPipelineContext plugin that
 * holds the shared Dynamics run state. The other turns a name into a GUID string through
 * GuidUtility, with a fixed namespace and version argument 5.
 */
using Sitecore.DataExchange.Contexts;
using DataExchange.DynamicsRetail.Common.Plugins.Contexts;
using DataExchange.Commerce.Utilities;

namespace DataExchange.DynamicsRetail.Common.Extensions
{
    public static class PipelineContextExtensions
    {
        public static IDynamicsPipelineContext DynamicsPipelineContext(this PipelineContext pipelineContext)
        {
            return pipelineContext.GetPlugin<IDynamicsPipelineContext>();
        }

        public static string GetDeterministicGuid(this PipelineContext pipelineContext, string name)
        {
            var generatedGuid = GuidUtility.Create(GuidUtility.GuidNamespace, name, 5);
            // "D" gives 32 hex digits in hyphenated groups with no braces.
            return generatedGuid.ToString("D");
        }
    }
}
