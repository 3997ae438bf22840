using System;
using System.Linq;
using Sitecore.Commerce.Routing.Providers.LanvaRa.Processors;
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Tasks;
using Stubs.ItemService;

namespace Example
{
    /// <summary>
    /// task &lt;task.json&gt;: runs a schedule item as the host's scheduler does, calling its command item's type and
    /// method with the schedule's items, while the item web service is served where the first of those items'
    /// Host field says. With RouteRequest set it then runs that route request by name. Returns every item under
    /// /sitecore/Commerce with its fields.
    /// </summary>
    public static class TaskCommand
    {
        public static object Run(string[] args)
        {
            var input = Program.ReadInput<TaskInput>(args[0]);
            var database = Factory.GetDatabase("master");
            var schedule = new ScheduleItem(database.GetItem(input.Schedule));
            var command = schedule.CommandItem;
            var items = schedule.Items;
            using (var service = new ItemWebService(items[0]["Host"], input.UserName, input.Password))
            {
                service.TrustCertificate();
                var type = Type.GetType(command.Type, true);
                type.GetMethod(command.Method).Invoke(Activator.CreateInstance(type), new object[] { items, command, schedule });
                if (!string.IsNullOrEmpty(input.RouteRequest))
                    RouteRunner.GetInstance().RunRouteRequest(input.RouteRequest);
            }

            return Descendants(database.GetItem("/sitecore/Commerce")).Select(i => new { Path = i.FullPath, Fields = i.FieldNames.ToDictionary(n => n, n => i[n]) });
        }

        private static System.Collections.Generic.IEnumerable<Item> Descendants(Item item)
        {
            return item.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// The schedule item (id or path), the account the item web service accepts, and optionally a route
        /// request to run by name afterwards.
        /// </summary>
        public class TaskInput
        {
            public string Schedule { get; set; }

            public string UserName { get; set; }

            public string Password { get; set; }

            public string RouteRequest { get; set; }
        }
    }
}
