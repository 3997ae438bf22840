using System;
using System.Collections.Concurrent;
using System.IO;
using RazorTemplates.Core;

namespace Sitecore.Commerce.Common.Routing
{
    /// <summary>
    /// Compiles Razor templates read from files under TemplatePath and caches them by name.
    /// </summary>
    public static class TemplateManager
    {
        private static readonly ConcurrentDictionary<string, ITemplate<object>> CompiledTemplates = new ConcurrentDictionary<string, ITemplate<object>>();
        private static string _templatePath = AppDomain.CurrentDomain.BaseDirectory + "Templates" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Folder of the .cshtml files, ending with a separator; a backslash in a set value is
        /// read as a directory separator.
        /// </summary>
        public static string TemplatePath
        {
            get { return _templatePath; }
            set { _templatePath = value.Replace('\\', Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// Reads {TemplatePath}{name}.cshtml and compiles it once; a missing file throws
        /// FileNotFoundException naming the full path.
        /// </summary>
        public static ITemplate<object> GetCompiledTemplate(string name)
        {
            var fileName = TemplatePath + name + ".cshtml";
            return CompiledTemplates.GetOrAdd(fileName, path =>
            {
                if (!File.Exists(path))
                    throw new FileNotFoundException("Template not found: " + path, path);
                return Template.Compile(File.ReadAllText(path));
            });
        }

        public static string RenderChildTemplate(string name, object data)
        {
            return GetCompiledTemplate(name).Render(data);
        }
    }
}
