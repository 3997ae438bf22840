// Stand-in for the host platform's pipelines: the processors configured under <pipelines><name>, run in order, and
// the arguments of the content editor's warnings pipeline.
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Diagnostics;

namespace Sitecore.Pipelines
{
    public class PipelineArgs
    {
        public bool Aborted { get; private set; }

        public void AbortPipeline()
        {
            this.Aborted = true;
        }
    }

    public static class CorePipeline
    {
        /// <summary>
        /// Creates each configured processor and calls its method (default Process) with the args,
        /// until the args are aborted. An unknown pipeline throws.
        /// </summary>
        public static void Run(string pipelineName, PipelineArgs args)
        {
            var pipeline = ConfigReader.Root.SelectSingleNode("pipelines/" + pipelineName);
            if (pipeline == null)
                throw new InvalidOperationException("Could not find pipeline: " + pipelineName);

            Log.Info("Running pipeline " + pipelineName, typeof(CorePipeline));
            foreach (var node in pipeline.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "processor"))
            {
                if (args.Aborted)
                    break;
                var processor = Factory.CreateObject(node, true);
                var methodName = node.HasAttribute("method") ? node.GetAttribute("method") : "Process";
                var method = processor.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .First(m => m.Name == methodName && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(args));
                try
                {
                    method.Invoke(processor, new object[] { args });
                }
                catch (TargetInvocationException exception)
                {
                    throw exception.InnerException;
                }
            }
        }
    }
}

namespace Sitecore.Pipelines.GetContentEditorWarnings
{
    public class GetContentEditorWarningsArgs : PipelineArgs
    {
        public System.Collections.Generic.List<ContentEditorWarning> Warnings { get; } = new System.Collections.Generic.List<ContentEditorWarning>();

        public ContentEditorWarning Add()
        {
            var warning = new ContentEditorWarning();
            this.Warnings.Add(warning);
            return warning;
        }

        public class ContentEditorWarning
        {
            public string Title { get; set; }

            public string Icon { get; set; }

            public string Text { get; set; }

            public bool IsExclusive { get; set; }
        }
    }
}
