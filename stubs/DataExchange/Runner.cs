// Stand-in for the data exchange framework's converters and batch runner: item models become pipelines, steps and
// endpoints through the converter registered (in config) for their template, and a batch item's pipelines run.
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Converters;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Processors.Pipelines;
using Sitecore.DataExchange.Repositories;
using Sitecore.Services.Core.Model;

namespace Sitecore.DataExchange.Converters
{
    public interface IConverter<in TSource, out TTarget>
    {
        TTarget Convert(TSource source);
    }

    /// <summary>
    /// Writes a date in the host's item form, yyyyMMddTHHmmss, with Z when converted to UTC and :ticks when asked.
    /// </summary>
    public class IsoDateTimeConverter : IConverter<DateTime, string>
    {
        public bool ConvertToUtc { get; set; }

        public bool IncludeTicks { get; set; }

        public string Convert(DateTime source)
        {
            var date = this.ConvertToUtc ? source.ToUniversalTime() : source;
            var text = date.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + (this.ConvertToUtc ? "Z" : string.Empty);
            return this.IncludeTicks ? text + ":" + date.Ticks.ToString(CultureInfo.InvariantCulture) : text;
        }
    }

    /// <summary>
    /// The converter lookup: &lt;dataExchange&gt;&lt;converters&gt;&lt;converter templateId="…" type="Type, Assembly"/&gt;
    /// in the host config. Each converter is built with the item model repository.
    /// </summary>
    public static class ItemModelConverters
    {
        public static T Convert<T>(Guid itemId)
        {
            var item = Context.ItemModelRepository.Get(itemId);
            if (item == null)
                throw new InvalidOperationException("Item " + itemId.ToString("B") + " was not found.");
            return Convert<T>(item);
        }

        public static T Convert<T>(ItemModel item)
        {
            var templateId = Guid.Parse((string)item["TemplateID"]);
            var node = ConfigReader.Root.SelectNodes("dataExchange/converters/converter").OfType<XmlElement>()
                .FirstOrDefault(e => Guid.Parse(e.GetAttribute("templateId")) == templateId);
            if (node == null)
                throw new InvalidOperationException("No converter is registered for template " + templateId.ToString("B") + " of item '" + item["ItemName"] + "'.");
            var converter = (IConverter<ItemModel, T>)Activator.CreateInstance(Factory.GetType(node.GetAttribute("type")), Context.ItemModelRepository);
            return converter.Convert(item);
        }
    }

    /// <summary>
    /// A pipeline item: its ProcessorType field ("Type, Assembly") and its step items, its children in order.
    /// </summary>
    public class PipelineConverter : IConverter<ItemModel, Pipeline>
    {
        private readonly IItemModelRepository repository;

        public PipelineConverter(IItemModelRepository repository)
        {
            this.repository = repository;
        }

        public Pipeline Convert(ItemModel source)
        {
            var pipeline = new Pipeline
            {
                Name = (string)source["ItemName"],
                PipelineProcessor = (IPipelineProcessor)Activator.CreateInstance(Factory.GetType((string)source["ProcessorType"]))
            };
            foreach (var step in this.repository.GetChildren(Guid.Parse((string)source["ItemID"])))
                pipeline.PipelineSteps.Add(ItemModelConverters.Convert<PipelineStep>(step));
            return pipeline;
        }
    }
}

namespace Sitecore.DataExchange.Runners
{
    public static class PipelineBatchRunner
    {
        /// <summary>
        /// Runs a pipeline batch item: each pipeline its Pipelines field names (ids joined by |) is converted and
        /// handed to its processor with a new pipeline context. The repository is pointed at the master items when
        /// the host has not set one. Returns the batch context with its log.
        /// </summary>
        public static PipelineBatchContext Run(Guid batchItemId)
        {
            if (Context.ItemModelRepository == null)
                Context.ItemModelRepository = new ItemModelRepository("master");
            var batch = Context.ItemModelRepository.Get(batchItemId);
            if (batch == null)
                throw new InvalidOperationException("Pipeline batch " + batchItemId.ToString("B") + " was not found.");

            var batchContext = new PipelineBatchContext();
            batchContext.Logger.Info("Pipeline batch '{0}' started.", batch["ItemName"]);
            object pipelines;
            foreach (var id in Convert.ToString(batch.TryGetValue("Pipelines", out pipelines) ? pipelines : null).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pipeline = ItemModelConverters.Convert<Pipeline>(Guid.Parse(id));
                batchContext.Logger.Info("Pipeline '{0}' started.", pipeline.Name);
                pipeline.PipelineProcessor.Process(pipeline, new PipelineContext(batchContext));
            }

            batchContext.Logger.Info("Pipeline batch '{0}' finished.", batch["ItemName"]);
            return batchContext;
        }
    }
}
