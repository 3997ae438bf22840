// Stand-in for the commerce framework's core: entities as property bags, service providers that run their named
// pipelines with ServicePipelineArgs, and the base request, result and message types.
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sitecore.Commerce.Services;
using Sitecore.Pipelines;

namespace Sitecore.Commerce.Entities
{
    /// <summary>
    /// Base of every commerce entity: an external id and a bag of further properties by name.
    /// </summary>
    [DataContract]
    public class Entity
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        [DataMember]
        public string ExternalId { get; set; }

        public object this[string key]
        {
            get { return this.properties.TryGetValue(key, out var value) ? value : null; }
            set { this.properties[key] = value; }
        }
    }
}

namespace Sitecore.Commerce.Services
{
    public class SystemMessage
    {
        public string Message { get; set; }
    }

    public class ServiceProviderRequest
    {
        public string Shop { get; set; }
    }

    /// <summary>
    /// Success until a processor says otherwise.
    /// </summary>
    public class ServiceProviderResult
    {
        public bool Success { get; set; } = true;

        public List<SystemMessage> SystemMessages { get; } = new List<SystemMessage>();
    }

    public class ServiceProvider
    {
        /// <summary>
        /// Runs the pipeline with a new result and returns that result.
        /// </summary>
        public virtual TResult RunPipeline<TRequest, TResult>(string pipelineName, TRequest request)
            where TRequest : ServiceProviderRequest
            where TResult : ServiceProviderResult, new()
        {
            var result = new TResult();
            CorePipeline.Run(pipelineName, new Pipelines.ServicePipelineArgs(request, result));
            return result;
        }
    }
}

namespace Sitecore.Commerce.Pipelines
{
    public class ServicePipelineArgs : PipelineArgs
    {
        public ServicePipelineArgs(ServiceProviderRequest request, ServiceProviderResult result)
        {
            this.Request = request;
            this.Result = result;
        }

        public ServiceProviderRequest Request { get; private set; }

        public ServiceProviderResult Result { get; private set; }
    }

    public abstract class PipelineProcessor<TArgs> where TArgs : PipelineArgs
    {
        public abstract void Process(TArgs args);
    }
}
