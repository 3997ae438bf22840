using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Example
{
    /// <summary>
    /// Usage: Example.exe &lt;command&gt; &lt;arguments&gt;. Each command does the host's part for one
    /// kind of job, reads its input from the file named last, and prints the result.
    /// </summary>
    public static partial class Program
    {
        private static readonly Dictionary<string, Func<string[], object>> Commands = new Dictionary<string, Func<string[], object>>
        {
            { "provider", ProviderCommand.Run },
            { "task", TaskCommand.Run },
            { "aggregate", AggregateCommand.Run },
            { "report", ReportCommand.Run },
            { "poststep", PostStepCommand.Run },
            { "batch", BatchCommand.Run },
            { "profile", ProfileCommand.Run },
            { "rule", RuleCommand.Run },
            { "warnings", WarningsCommand.Run },
            { "initialize", InitializeCommand.Run },
            { "render", RenderCommand.Run },
        };

        public static int Main(string[] args)
        {
            Func<string[], object> command;
            if (args.Length == 0 || !Commands.TryGetValue(args[0], out command))
            {
                Console.Error.WriteLine("usage: Example.exe <" + string.Join("|", Commands.Keys) + "> <arguments> <input file>");
                return 2;
            }

            Console.WriteLine(JsonConvert.SerializeObject(command(args.Skip(1).ToArray()), Formatting.Indented));
            return 0;
        }

        /// <summary>
        /// Reads the input file as JSON into the given type.
        /// </summary>
        public static T ReadInput<T>(string path)
        {
            return (T)ReadInput(path, typeof(T));
        }

        /// <summary>
        /// An object may name its type with "$type" where the declared one is a base of it.
        /// </summary>
        public static object ReadInput(string path, Type type)
        {
            return JsonConvert.DeserializeObject(File.ReadAllText(path), type, InputSettings);
        }

        /// <summary>
        /// How inputs are read: "$type" names a subclass of the declared type.
        /// </summary>
        internal static JsonSerializerSettings InputSettings
        {
            get { return new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }; }
        }
    }
}
