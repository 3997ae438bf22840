// Stand-in for the RazorTemplates.Core templating library (not served by any registry): compiles Razor
// source with Mono's System.Web.Razor into a class whose Model is dynamic, and renders it to a string.
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Razor;
using System.Web.Razor.Generator;
using Microsoft.CSharp;

namespace RazorTemplates.Core
{
    public interface ITemplate<in TModel>
    {
        string SourceCode { get; }

        string Render(TModel model);
    }

    /// <summary>
    /// Base class of every compiled template: the generated Execute writes into the buffer.
    /// </summary>
    public abstract class TemplateBase
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public dynamic Model { get; set; }

        public abstract void Execute();

        public void Write(object value)
        {
            this.buffer.Append(value);
        }

        public void WriteLiteral(string value)
        {
            this.buffer.Append(value);
        }

        /// <summary>
        /// Attribute with code in its value: prefix, then each part (its leading text and value),
        /// then suffix.
        /// </summary>
        public void WriteAttribute(string name, Tuple<string, int> prefix, Tuple<string, int> suffix, params object[] values)
        {
            this.buffer.Append(prefix.Item1);
            foreach (dynamic value in values)
            {
                this.buffer.Append(value.Item1.Item1);
                this.buffer.Append((object)value.Item2.Item1);
            }

            this.buffer.Append(suffix.Item1);
        }

        public override string ToString()
        {
            return this.buffer.ToString();
        }
    }

    public static class Template
    {
        /// <summary>
        /// Generates C# from the Razor source and compiles it against every assembly loaded here;
        /// a compile error throws with the compiler's messages.
        /// </summary>
        public static ITemplate<object> Compile(string source)
        {
            var host = new RazorEngineHost(new CSharpRazorCodeLanguage())
            {
                DefaultBaseClass = typeof(TemplateBase).FullName,
                DefaultNamespace = "RazorTemplates.Generated",
                DefaultClassName = "GeneratedTemplate",
                GeneratedClassContext = new GeneratedClassContext("Execute", "Write", "WriteLiteral")
            };
            host.NamespaceImports.Add("System");
            host.NamespaceImports.Add("System.Collections.Generic");
            host.NamespaceImports.Add("System.Linq");

            var results = new RazorTemplateEngine(host).GenerateCode(new StringReader(source));
            if (!results.Success)
                throw new InvalidOperationException("Template parse error: " + string.Join("; ", results.ParserErrors.Select(e => e.ToString())));

            using (var provider = new CSharpCodeProvider())
            {
                var code = new StringWriter();
                provider.GenerateCodeFromCompileUnit(results.GeneratedCode, code, new CodeGeneratorOptions());

                var parameters = new CompilerParameters { GenerateInMemory = true };
                parameters.ReferencedAssemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies()
                    .Concat(new[] { typeof(Microsoft.CSharp.RuntimeBinder.Binder).Assembly, typeof(Enumerable).Assembly })
                    .Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location))
                    .Select(a => a.Location)
                    .Distinct()
                    .ToArray());
                var compiled = provider.CompileAssemblyFromSource(parameters, code.ToString());
                if (compiled.Errors.HasErrors)
                    throw new InvalidOperationException("Template compile error: " + string.Join("; ", compiled.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString())));

                return new CompiledTemplate(compiled.CompiledAssembly.GetType("RazorTemplates.Generated.GeneratedTemplate"), code.ToString());
            }
        }

        private class CompiledTemplate : ITemplate<object>
        {
            private readonly Type type;

            public CompiledTemplate(Type type, string sourceCode)
            {
                this.type = type;
                this.SourceCode = sourceCode;
            }

            public string SourceCode { get; private set; }

            public string Render(object model)
            {
                var instance = (TemplateBase)Activator.CreateInstance(this.type);
                instance.Model = model;
                instance.Execute();
                return instance.ToString();
            }
        }
    }
}
