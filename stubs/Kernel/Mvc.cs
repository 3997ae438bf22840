// Stand-in for the host platform's MVC presentation layer and client UI controls: renderings with their parameters,
// parameter resolvers, the MVC pipeline service and its rendering step, and the user-control base of the client
// renderings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using Sitecore.Pipelines;
using Sitecore.Web.UI.Controls.Common.UserControls;

namespace Sitecore.Mvc.Presentation
{
    /// <summary>
    /// A rendering: its properties by name (e.g. RenderingItemPath, DataSource) and its parameters.
    /// </summary>
    public class Rendering
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string RenderingType { get; set; }

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string propertyName]
        {
            get
            {
                string value;
                return this.properties.TryGetValue(propertyName, out value) ? value : null;
            }

            set
            {
                this.properties[propertyName] = value;
            }
        }
    }

    /// <summary>
    /// Reads a rendering's parameters; a missing one is "".
    /// </summary>
    public class RenderingParametersResolver
    {
        public RenderingParametersResolver(Rendering rendering)
        {
            this.Rendering = rendering;
        }

        protected Rendering Rendering { get; private set; }

        public virtual string GetString(string name)
        {
            string value;
            return this.Rendering.Parameters.TryGetValue(name, out value) ? value : string.Empty;
        }
    }

    /// <summary>
    /// Reads a parameter from the rendering, else from the field of that name of its data source item (the
    /// rendering's DataSource: an id or path in the context database).
    /// </summary>
    public class DatasourceBasedParametersResolver : RenderingParametersResolver
    {
        public DatasourceBasedParametersResolver(Rendering rendering) : base(rendering)
        {
        }

        public override string GetString(string name)
        {
            var value = base.GetString(name);
            var dataSource = string.IsNullOrEmpty(this.Rendering["DataSource"]) ? null : Context.Database.GetItem(this.Rendering["DataSource"]);
            return string.IsNullOrEmpty(value) && dataSource != null ? dataSource[name] : value;
        }
    }
}

namespace Sitecore.Mvc.Pipelines
{
    public class PipelineService
    {
        public static PipelineService Get()
        {
            return new PipelineService();
        }

        /// <summary>
        /// Runs the configured pipeline of that name.
        /// </summary>
        public void RunPipeline<TArgs>(string pipelineName, TArgs args) where TArgs : PipelineArgs
        {
            CorePipeline.Run(pipelineName, args);
        }
    }
}

namespace Sitecore.Mvc.Pipelines.Response.RenderRendering
{
    public class RenderRenderingArgs : PipelineArgs
    {
        public RenderRenderingArgs(Presentation.Rendering rendering, TextWriter writer)
        {
            this.Rendering = rendering;
            this.Writer = writer;
        }

        public Presentation.Rendering Rendering { get; private set; }

        public TextWriter Writer { get; private set; }
    }

    /// <summary>
    /// Renders a rendering whose item (its RenderingItemPath, a path or ID in the context database) names a client
    /// control in its field Type: creates the control with the public constructor of most parameters, each bound
    /// to the rendering parameter, else the rendering item's field, of its name (else its default), and writes its
    /// HTML.
    /// </summary>
    public class RenderUserControl
    {
        public void Process(RenderRenderingArgs args)
        {
            var item = Context.Database.GetItem(args.Rendering["RenderingItemPath"]);
            if (item == null)
                throw new InvalidOperationException("Could not find rendering item: " + args.Rendering["RenderingItemPath"]);
            var constructor = Configuration.Factory.GetType(item["Type"]).GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var values = constructor.GetParameters().Select(p => args.Rendering.Parameters.ContainsKey(p.Name) ? args.Rendering.Parameters[p.Name]
                : !string.IsNullOrEmpty(item[p.Name]) ? item[p.Name] : p.HasDefaultValue ? p.DefaultValue : null);
            args.Writer.Write(((UserControl)constructor.Invoke(values.ToArray())).Render());
        }
    }
}

namespace Sitecore.Web.UI.Controls.Common.UserControls
{
    /// <summary>
    /// Base of the client UI's server-side controls; a control renders itself as HTML: an element of class
    /// sc-&lt;type name&gt; carrying its public properties of simple types as data-sc-&lt;name&gt; attributes.
    /// </summary>
    public abstract class UserControl
    {
        public virtual string Render()
        {
            var attributes = this.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string)))
                .Select(p => new { p.Name, Value = p.GetValue(this) }).Where(p => p.Value != null)
                .Select(p => " data-sc-" + p.Name.ToLowerInvariant() + "=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(p.Value, CultureInfo.InvariantCulture)) + "\"");
            return "<div class=\"sc-" + this.GetType().Name + "\"" + string.Concat(attributes) + "></div>";
        }
    }
}
