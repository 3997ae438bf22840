using System.Collections.Generic;
using System.Globalization;
using DataExchange.Commerce.Models;
using Sitecore.DataExchange;

namespace DataExchange.Commerce.Plugins
{
    /// <summary>
    /// Configuration faults found while converting an item; the pipeline processor logs them.
    /// </summary>
    public class ConfigurationWarnings : IPlugin
    {
        public List<string> Warnings { get; } = new List<string>();

        public bool HasWarnings
        {
            get { return this.Warnings.Count > 0; }
        }

        public void AddWarning(string format, params object[] args)
        {
            this.Warnings.Add(string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }

    /// <summary>
    /// Where the back office's database is and how to sign in to it.
    /// </summary>
    public class DatabaseSettings : IPlugin
    {
        public DatabaseSettings(string databaseName)
        {
            this.DatabaseName = databaseName;
        }

        public string DatabaseName { get; set; }

        public string Port { get; set; }

        public string Server { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsTrusted { get; set; }
    }
}

namespace DataExchange.Commerce.Plugins.Endpoints
{
    public class CommerceEndpointSettings : IPlugin
    {
    }

    /// <summary>
    /// A folder that steps write files into.
    /// </summary>
    public class FileSystemEndpointSettings : CommerceEndpointSettings
    {
        public string RootPath { get; set; }
    }
}

namespace DataExchange.Commerce.Plugins.PipelineSteps
{
    public class CommerceStepSettings : IPlugin
    {
    }
}

namespace DataExchange.Commerce.Plugins.Contexts
{
    public enum ExportType
    {
        Full,
        Incremental
    }

    /// <summary>
    /// What one run exports: the channel model, the export type, whether a step failed, and the extract.
    /// </summary>
    public class CommercePipelineContext : IPlugin
    {
        public bool HasErrors { get; set; }

        public CommerceChannel Channel { get; set; }

        public ExportType ExportType { get; set; }

        public string RenderedFileName { get; set; }

        public string RenderedExtract { get; set; }
    }

    /// <summary>
    /// The relationships found in one run, in the order they were added.
    /// </summary>
    public class RelationshipsContext : IPlugin
    {
        public List<CommerceRelationship> Relationships { get; } = new List<CommerceRelationship>();

        /// <summary>
        /// To a target known only by id and type.
        /// </summary>
        public void AddDirectRelationship(string name, CommerceEntity from, string toId, string toType)
        {
            this.Relationships.Add(new CommerceRelationship { RelationshipName = name, FromId = from.Id, FromEntityType = from.GetType().Name, FromEntity = from, ToId = toId, ToEntityType = toType });
        }

        public void AddDirectRelationship(string name, CommerceEntity from, CommerceEntity to)
        {
            this.Relationships.Add(new CommerceRelationship { RelationshipName = name, FromId = from.Id, FromEntityType = from.GetType().Name, FromEntity = from, ToId = to.Id, ToEntityType = to.GetType().Name, ToEntity = to });
        }
    }

    /// <summary>
    /// The products mapped in one run.
    /// </summary>
    public class CatalogContext : IPlugin
    {
        public List<CommerceProduct> Products { get; } = new List<CommerceProduct>();
    }
}
