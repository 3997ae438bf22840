using System.Linq;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.Commerce.Plugins;
using DataExchange.Commerce.Plugins.Contexts;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Extensions;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Processors.PipelineSteps;
using Sitecore.DataExchange.Processors.Pipelines;

namespace DataExchange.Commerce.Processors.PipelineSteps
{
    /// <summary>
    /// Base of the commerce steps: makes sure the run's commerce context exists and logs the step.
    /// </summary>
    public class CommercePipelineStepProcessor : IPipelineStepProcessor
    {
        public virtual void Process(PipelineStep pipelineStep, PipelineContext pipelineContext)
        {
            pipelineContext.CommercePipelineContext();
            pipelineContext.PipelineBatchContext.Logger.Info("Step '{0}' started.", pipelineStep.Name);
        }
    }
}

namespace DataExchange.Commerce.Processors.Pipelines
{
    /// <summary>
    /// Runs a commerce pipeline: a fresh commerce context with an empty channel, the configuration warnings of the
    /// steps and their endpoints logged once each, then every enabled step in order. A step that sets HasErrors
    /// does not stop the run, so the last step can still record the failure.
    /// </summary>
    public class CommercePipelineProcessor : IPipelineProcessor
    {
        public virtual void Process(Pipeline pipeline, PipelineContext pipelineContext)
        {
            pipelineContext.Plugins.Add(new CommercePipelineContext { Channel = new CommerceChannel() });

            var endpoints = pipeline.PipelineSteps.Select(s => s.GetEndpointSettings()).Where(s => s != null)
                .SelectMany(s => new[] { s.EndpointFrom, s.EndpointTo }).Where(e => e != null);
            var warnings = pipeline.PipelineSteps.SelectMany(s => s.Plugins).Concat(endpoints.SelectMany(e => e.Plugins))
                .OfType<ConfigurationWarnings>().SelectMany(w => w.Warnings).Distinct();
            foreach (var warning in warnings)
            {
                pipelineContext.PipelineBatchContext.Logger.Warn(warning);
            }

            foreach (var pipelineStep in pipeline.PipelineSteps.Where(s => s.Enabled))
            {
                pipelineStep.PipelineStepProcessor.Process(pipelineStep, pipelineContext);
            }
        }
    }
}
