// Stand-in for the host platform's scheduler items: a schedule item names a command item (type and method to run)
// and the items to hand to it.
using System.Linq;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Tasks
{
    /// <summary>
    /// A command item: field Type ("Namespace.Type, Assembly") and field Method.
    /// </summary>
    public class CommandItem
    {
        public CommandItem(Item innerItem)
        {
            this.InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public string Type
        {
            get { return this.InnerItem["Type"]; }
        }

        public string Method
        {
            get { return this.InnerItem["Method"]; }
        }
    }

    /// <summary>
    /// A schedule item: field Command (the command item's id) and field Items (ids or paths separated by '|').
    /// </summary>
    public class ScheduleItem
    {
        public ScheduleItem(Item innerItem)
        {
            this.InnerItem = innerItem;
        }

        public Item InnerItem { get; private set; }

        public CommandItem CommandItem
        {
            get
            {
                var command = this.InnerItem.Database.GetItem(this.InnerItem["Command"]);
                return command == null ? null : new CommandItem(command);
            }
        }

        /// <summary>
        /// The items the field names, in its order; names that match no item are left out.
        /// </summary>
        public Item[] Items
        {
            get
            {
                return this.InnerItem["Items"].Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(i => this.InnerItem.Database.GetItem(i.Trim())).Where(i => i != null).ToArray();
            }
        }
    }
}
