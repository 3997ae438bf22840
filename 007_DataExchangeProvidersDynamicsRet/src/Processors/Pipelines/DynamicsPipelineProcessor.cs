/*
 * Pipeline processor that adds a fresh DynamicsPipelineContext plugin before running the base
 * commerce pipeline, so the steps and publishers in that run can cast the context to this type and
 * share its deleted-products list.
 */
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Processors.Pipelines;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Plugins.Contexts;
using DataExchange.Providers.DynamicsRetail.Plugins.Contexts;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Processors.Pipelines;

namespace DataExchange.Providers.DynamicsRetail.Processors.Pipelines
{
    public class DynamicsPipelineProcessor : CommercePipelineProcessor
    {
        public override void Process(Pipeline pipeline, PipelineContext pipelineContext)
        {
            // Added before base.Process so it exists when steps run; each Process call adds a new
            // instance.
            pipelineContext.Plugins.Add(new Plugins.Contexts.DynamicsPipelineContext());
            base.Process(pipeline, pipelineContext);
        }
    }
}
