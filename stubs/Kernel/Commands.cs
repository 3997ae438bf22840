// Stand-in for the host platform's shell commands: command classes named in config under
// <commands><command name="..." type="Type, Assembly" />, executed with the items they act on.
using System.Xml;
using Sitecore.Configuration;
using Sitecore.Data.Items;

namespace Sitecore.Shell.Framework.Commands
{
    public abstract class Command
    {
        public abstract void Execute(CommandContext context);
    }

    public class CommandContext
    {
        public CommandContext(Item item)
        {
            this.Items = new[] { item };
        }

        public Item[] Items { get; private set; }
    }

    public static class CommandManager
    {
        /// <summary>
        /// A new instance of the command configured under that name, or null.
        /// </summary>
        public static Command GetCommand(string name)
        {
            var node = ConfigReader.Root.SelectSingleNode("commands/command[@name='" + name + "']") as XmlElement;
            return node == null ? null : (Command)Factory.CreateObject(node, true);
        }
    }
}
