using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Globalization;
using Sitecore.Install.Framework;

namespace Example
{
    /// <summary>
    /// poststep &lt;type name&gt; &lt;localization file&gt;: does the package installer's part: puts the file into the
    /// program's Temp folder under the name of the folder it lies in (e.g. Temp/MerchManager/de-DE.xml), creates
    /// the post-step type and runs it with a console output and empty metadata. Returns the items that the file
    /// names, as core holds them in its language afterwards, and the languages of core.
    /// </summary>
    public static class PostStepCommand
    {
        public static object Run(string[] args)
        {
            var file = new FileInfo(args[1]);
            var folder = Path.Combine(ConfigReader.RootFolder, "Temp", file.Directory.Name);
            Directory.CreateDirectory(folder);
            file.CopyTo(Path.Combine(folder, file.Name), true);

            var postStep = (IPostStep)Activator.CreateInstance(Factory.GetType(args[0]));
            postStep.Run(new ConsoleTaskOutput(), new NameValueCollection());

            var core = Factory.GetDatabase("core");
            var language = Language.Parse(Path.GetFileNameWithoutExtension(file.Name));
            return new
            {
                Items = XDocument.Load(file.FullName).Root.Elements("item").Select(e => core.GetItem(new ID((string)e.Attribute("id")), language))
                    .Where(i => i != null).Select(i => new { Path = i.FullPath, Language = i.Language.Name, Fields = i.FieldNames.ToDictionary(n => n, n => i[n]) }),
                Languages = core.GetItem("/sitecore/system/Languages")?.Children.Select(c => c.Name),
            };
        }

        /// <summary>
        /// The installer's output: each alert on a line of standard output.
        /// </summary>
        public class ConsoleTaskOutput : ITaskOutput
        {
            public void Alert(string message)
            {
                Console.WriteLine(message);
            }
        }
    }
}
