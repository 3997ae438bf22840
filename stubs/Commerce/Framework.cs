// Stand-in for the commerce framework's core: entities as property bags, the entity factory, service providers that
// run their named pipelines with ServicePipelineArgs, and the base request, result and message types.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using Newtonsoft.Json;
using Sitecore.Commerce.Multishop;
using Sitecore.Commerce.Services;
using Sitecore.Configuration;
using Sitecore.Pipelines;

namespace Sitecore.Commerce
{
    /// <summary>
    /// Values by name; a missing name reads as null.
    /// </summary>
    public class PropertyCollection : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get { return this.TryGetValue(key, out var value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Sitecore.Commerce.Multishop
{
    public class Shop
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Engagement plans of a shop; the stand-in has none to offer.
    /// </summary>
    public interface IEaPlanProvider
    {
    }

    public class EaPlanProvider : IEaPlanProvider
    {
    }
}

namespace Sitecore.Commerce.Entities
{
    /// <summary>
    /// Base of every commerce entity: an external id and a bag of further properties by name. JSON shows every public
    /// member; the data contract (used by the inbound WCF services) only the data members.
    /// </summary>
    [DataContract]
    [JsonObject(MemberSerialization.OptOut)]
    public class Entity
    {
        [DataMember]
        public string ExternalId { get; set; }

        public PropertyCollection Properties { get; } = new PropertyCollection();

        public object this[string key]
        {
            get { return this.Properties[key]; }
            set { this.Properties[key] = value; }
        }

        public object GetPropertyValue(string name)
        {
            return this.Properties[name];
        }

        public void SetPropertyValue(string name, object value)
        {
            this.Properties[name] = value;
        }
    }

    [DataContract]
    public class MappedEntity : Entity
    {
    }

    /// <summary>
    /// A named value of a closed set; two instances are equal when their values are.
    /// </summary>
    public class EnumType<T> where T : EnumType<T>
    {
        public EnumType()
        {
        }

        public EnumType(int value, string name)
        {
            this.Value = value;
            this.Name = name;
        }

        public int Value { get; set; }

        public string Name { get; set; }

        public static bool operator ==(EnumType<T> first, EnumType<T> second)
        {
            return ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second);
        }

        public static bool operator !=(EnumType<T> first, EnumType<T> second)
        {
            return !(first == second);
        }

        public override bool Equals(object obj)
        {
            return obj is EnumType<T> other && other.Value == this.Value;
        }

        public override int GetHashCode()
        {
            return this.Value;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public interface IEntityFactory
    {
        T Create<T>(string entityName) where T : class;
    }

    /// <summary>
    /// Creates the type configured under &lt;commerce.Entities&gt; for the name, or T itself when none is.
    /// </summary>
    public class EntityFactory : IEntityFactory
    {
        public T Create<T>(string entityName) where T : class
        {
            var node = ConfigReader.Root.SelectSingleNode("commerce.Entities/" + entityName) as XmlElement;
            var type = node == null ? typeof(T) : Factory.GetType(node.GetAttribute("type"));
            return (T)Activator.CreateInstance(type);
        }
    }
}

namespace Sitecore.Commerce.Services
{
    public class SystemMessage
    {
        public string Message { get; set; }
    }

    public class ServiceProviderRequestContext
    {
        public PropertyCollection Properties { get; } = new PropertyCollection();
    }

    public class ServiceProviderRequest
    {
        public ServiceProviderRequestContext RequestContext { get; set; } = new ServiceProviderRequestContext();

        public PropertyCollection Properties { get; } = new PropertyCollection();

        public Shop Shop { get; set; }

        public string ShopName
        {
            get { return this.Shop?.Name; }
            set { this.Shop = new Shop { Name = value }; }
        }
    }

    /// <summary>
    /// Success until a processor says otherwise.
    /// </summary>
    public class ServiceProviderResult
    {
        public bool Success { get; set; } = true;

        public List<SystemMessage> SystemMessages { get; } = new List<SystemMessage>();

        public PropertyCollection Properties { get; } = new PropertyCollection();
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
