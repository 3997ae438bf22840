using System;
using System.Collections.Generic;
using System.Globalization;
using DataExchange.Commerce.Plugins;
using DataExchange.Commerce.Plugins.Endpoints;
using Sitecore.DataExchange.Converters;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Plugins;
using Sitecore.DataExchange.Processors.PipelineSteps;
using Sitecore.DataExchange.Repositories;
using Sitecore.Services.Core.Model;

namespace DataExchange.Commerce.Converters
{
    /// <summary>
    /// Base of the item converters: the templates a converter is for, and field readers.
    /// </summary>
    public abstract class CommerceItemConverter<TTarget> : IConverter<ItemModel, TTarget>
    {
        protected CommerceItemConverter(IItemModelRepository repository)
        {
            this.Repository = repository;
        }

        public ICollection<Guid> SupportedTemplateIds { get; } = new List<Guid>();

        protected IItemModelRepository Repository { get; private set; }

        public abstract TTarget Convert(ItemModel source);

        /// <summary>
        /// The field's text, null when the item has no such field.
        /// </summary>
        protected string GetStringValue(ItemModel source, string fieldName)
        {
            object value;
            return source.TryGetValue(fieldName, out value) ? System.Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        /// <summary>
        /// A date in the item form (yyyyMMddTHHmmss, Z for UTC); MinValue when blank.
        /// </summary>
        protected DateTime GetDateTimeValue(ItemModel source, string fieldName)
        {
            return Sitecore.DateUtil.ParseDateTime(this.GetStringValue(source, fieldName), DateTime.MinValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An item id in any Guid form; Guid.Empty when blank.
        /// </summary>
        protected Guid GetGuidValue(ItemModel source, string fieldName)
        {
            var value = this.GetStringValue(source, fieldName);
            return string.IsNullOrEmpty(value) ? Guid.Empty : Guid.Parse(value);
        }
    }
}

namespace DataExchange.Commerce.Converters.Endpoints
{
    /// <summary>
    /// An endpoint item: the endpoint, named after the item, then the plugins a subclass adds.
    /// </summary>
    public class CommerceEndpointConverter : CommerceItemConverter<Endpoint>
    {
        public CommerceEndpointConverter(IItemModelRepository repository)
            : base(repository)
        {
        }

        public override Endpoint Convert(ItemModel source)
        {
            var endpoint = new Endpoint { Name = this.GetStringValue(source, "ItemName") };
            this.AddPlugins(source, endpoint);
            return endpoint;
        }

        protected virtual void AddPlugins(ItemModel source, Endpoint endpoint)
        {
        }
    }

    /// <summary>
    /// A folder endpoint item: its RootPath field, warned about when blank.
    /// </summary>
    public class FileSystemEndpointConverter : CommerceEndpointConverter
    {
        private static readonly Guid TemplateId = Guid.Parse("{E4DF86CE-68EE-499E-9332-8497142558F7}");

        public FileSystemEndpointConverter(IItemModelRepository repository)
            : base(repository)
        {
            this.SupportedTemplateIds.Add(TemplateId);
        }

        protected override void AddPlugins(ItemModel source, Endpoint endpoint)
        {
            var settings = new FileSystemEndpointSettings { RootPath = this.GetStringValue(source, "RootPath") };
            if (string.IsNullOrEmpty(settings.RootPath))
            {
                var configurationWarnings = new ConfigurationWarnings();
                configurationWarnings.AddWarning("'{0}' is missing 'Root Path' configuration", this.GetStringValue(source, "ItemName"));
                endpoint.Plugins.Add(configurationWarnings);
            }

            endpoint.Plugins.Add(settings);
        }
    }
}

namespace DataExchange.Commerce.Converters.PipelineSteps
{
    /// <summary>
    /// A step item: name, Enabled ("1"), the processor named by ProcessorType ("Type, Assembly"), the endpoints its
    /// EndpointFrom and EndpointTo fields name (each converted by the converter of its template), then the plugins
    /// a subclass adds.
    /// </summary>
    public class CommerceStepConverter : CommerceItemConverter<PipelineStep>
    {
        public CommerceStepConverter(IItemModelRepository repository)
            : base(repository)
        {
        }

        public override PipelineStep Convert(ItemModel source)
        {
            var pipelineStep = new PipelineStep
            {
                Name = this.GetStringValue(source, "ItemName"),
                Enabled = this.GetStringValue(source, "Enabled") == "1",
                PipelineStepProcessor = (IPipelineStepProcessor)Activator.CreateInstance(Type.GetType(this.GetStringValue(source, "ProcessorType"), true))
            };

            var endpointFrom = this.GetGuidValue(source, "EndpointFrom");
            var endpointTo = this.GetGuidValue(source, "EndpointTo");
            if (endpointFrom != Guid.Empty || endpointTo != Guid.Empty)
            {
                pipelineStep.Plugins.Add(new EndpointSettings
                {
                    EndpointFrom = endpointFrom == Guid.Empty ? null : ItemModelConverters.Convert<Endpoint>(endpointFrom),
                    EndpointTo = endpointTo == Guid.Empty ? null : ItemModelConverters.Convert<Endpoint>(endpointTo)
                });
            }

            this.AddPlugins(source, pipelineStep);
            return pipelineStep;
        }

        protected virtual void AddPlugins(ItemModel source, PipelineStep pipelineStep)
        {
        }
    }

    /// <summary>
    /// A step item with endpoints and no settings of its own.
    /// </summary>
    public class PipelineStepConverter : CommerceStepConverter
    {
        private static readonly Guid TemplateId = Guid.Parse("{66632061-1DE5-4558-85AD-A1EBD29F25B3}");

        public PipelineStepConverter(IItemModelRepository repository)
            : base(repository)
        {
            this.SupportedTemplateIds.Add(TemplateId);
        }
    }
}
