// Stand-in for the data exchange framework (Sitecore.DataExchange): plugins, pipelines, steps, endpoints, contexts,
// the run log, converters and the item model repository that the pipeline steps and converters use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Models;
using Sitecore.DataExchange.Plugins;
using Sitecore.DataExchange.Processors.PipelineSteps;
using Sitecore.DataExchange.Processors.Pipelines;
using Sitecore.DataExchange.Repositories;
using Sitecore.Services.Core.Model;

namespace Sitecore.DataExchange
{
    /// <summary>
    /// Anything that can be attached to a pipeline, step, endpoint or context.
    /// </summary>
    public interface IPlugin
    {
    }

    /// <summary>
    /// Holds plugins and hands out the first one of a type.
    /// </summary>
    public abstract class PluginHolder
    {
        public List<IPlugin> Plugins { get; } = new List<IPlugin>();

        /// <summary>
        /// The first plugin assignable to T (a class or an interface), or null.
        /// </summary>
        public T GetPlugin<T>() where T : class
        {
            return this.Plugins.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// The framework's process-wide services; the host points the repository at its items.
    /// </summary>
    public static class Context
    {
        public static IItemModelRepository ItemModelRepository { get; set; }
    }
}

namespace Sitecore.DataExchange.Models
{
    public class Endpoint : PluginHolder
    {
        public string Name { get; set; }
    }

    public class PipelineStep : PluginHolder
    {
        public string Name { get; set; }

        public bool Enabled { get; set; }

        public IPipelineStepProcessor PipelineStepProcessor { get; set; }
    }

    public class Pipeline : PluginHolder
    {
        public string Name { get; set; }

        public List<PipelineStep> PipelineSteps { get; } = new List<PipelineStep>();

        public IPipelineProcessor PipelineProcessor { get; set; }
    }
}

namespace Sitecore.DataExchange.Contexts
{
    /// <summary>
    /// The state of one pipeline run, held in plugins.
    /// </summary>
    public class PipelineContext : PluginHolder
    {
        public PipelineContext(PipelineBatchContext pipelineBatchContext)
        {
            this.PipelineBatchContext = pipelineBatchContext;
        }

        public PipelineBatchContext PipelineBatchContext { get; private set; }
    }

    /// <summary>
    /// The state of one batch run: its log.
    /// </summary>
    public class PipelineBatchContext
    {
        public Logger Logger { get; } = new Logger();
    }

    /// <summary>
    /// The run log: every entry is kept and written to the host log. Text is formatted only when arguments are
    /// given, so preformatted text may hold braces.
    /// </summary>
    public class Logger
    {
        public List<string> Entries { get; } = new List<string>();

        public void Info(string format, params object[] args)
        {
            Sitecore.Diagnostics.Log.Info(this.Add("INFO", format, args), this);
        }

        public void Warn(string format, params object[] args)
        {
            Sitecore.Diagnostics.Log.Warn(this.Add("WARN", format, args), this);
        }

        public void Error(string format, params object[] args)
        {
            Sitecore.Diagnostics.Log.Error(this.Add("ERROR", format, args), this);
        }

        private string Add(string level, string format, object[] args)
        {
            var text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            lock (this.Entries)
            {
                this.Entries.Add(level + " " + text);
            }

            return text;
        }
    }
}

namespace Sitecore.DataExchange.Plugins
{
    /// <summary>
    /// The endpoints a step reads from and writes to.
    /// </summary>
    public class EndpointSettings : IPlugin
    {
        public Endpoint EndpointFrom { get; set; }

        public Endpoint EndpointTo { get; set; }
    }
}

namespace Sitecore.DataExchange.Extensions
{
    public static class EndpointSettingsExtensions
    {
        public static bool HasEndpointSettings(this PipelineStep pipelineStep)
        {
            return pipelineStep.GetEndpointSettings() != null;
        }

        public static EndpointSettings GetEndpointSettings(this PipelineStep pipelineStep)
        {
            return pipelineStep.GetPlugin<EndpointSettings>();
        }
    }
}

namespace Sitecore.DataExchange.Processors.PipelineSteps
{
    /// <summary>
    /// What a step item's processor type must implement.
    /// </summary>
    public interface IPipelineStepProcessor
    {
        void Process(PipelineStep pipelineStep, PipelineContext pipelineContext);
    }
}

namespace Sitecore.DataExchange.Processors.Pipelines
{
    /// <summary>
    /// What a pipeline item's processor type must implement.
    /// </summary>
    public interface IPipelineProcessor
    {
        void Process(Pipeline pipeline, PipelineContext pipelineContext);
    }
}

namespace Sitecore.DataExchange.Repositories
{
    public interface IItemModelRepository
    {
        ItemModel Get(Guid id);

        IEnumerable<ItemModel> GetChildren(Guid id);

        bool Update(Guid id, ItemModel itemModel);
    }

    /// <summary>
    /// Items of one of the host's in-memory databases, in the context language, as item models (ItemID, ItemName,
    /// ItemPath, TemplateID and every field).
    /// </summary>
    public class ItemModelRepository : IItemModelRepository
    {
        private readonly Sitecore.Data.Database database;

        public ItemModelRepository(string databaseName)
        {
            this.database = Sitecore.Data.Database.GetDatabase(databaseName);
        }

        public ItemModel Get(Guid id)
        {
            var item = this.database.GetItem(new Sitecore.Data.ID(id));
            return item == null ? null : Stubs.ItemService.ItemWebService.ToModel(item, null);
        }

        public IEnumerable<ItemModel> GetChildren(Guid id)
        {
            var item = this.database.GetItem(new Sitecore.Data.ID(id));
            return item == null ? Enumerable.Empty<ItemModel>() : item.Children.Select(c => Stubs.ItemService.ItemWebService.ToModel(c, null)).ToList();
        }

        /// <summary>
        /// Writes every given field but ItemID; false when there is no such item.
        /// </summary>
        public bool Update(Guid id, ItemModel itemModel)
        {
            var item = this.database.GetItem(new Sitecore.Data.ID(id));
            if (item == null)
                return false;
            foreach (var field in itemModel.Where(f => f.Key != "ItemID"))
                item[field.Key] = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
