using System.Collections.Generic;
using System.Linq;
using Sitecore.Configuration;
using Sitecore.DataExchange.Runners;

namespace Example
{
    /// <summary>
    /// batch &lt;batch.json&gt;: runs a data exchange pipeline batch item (id or path) as the host's batch runner
    /// does, as many times as the input says (the items written back stay in the process for the next run): its
    /// pipelines, steps and endpoints converted from the master items, each pipeline run by its processor. Returns
    /// the log of each run and the fields of the items the input names.
    /// </summary>
    public static class BatchCommand
    {
        public static object Run(string[] args)
        {
            var input = Program.ReadInput<BatchInput>(args[0]);
            var database = Factory.GetDatabase("master");
            var batchId = database.GetItem(input.Batch).ID.ToGuid();
            var runs = Enumerable.Range(0, input.Runs).Select(run => PipelineBatchRunner.Run(batchId).Logger.Entries).ToList();
            var items = input.Show.Select(path => database.GetItem(path));
            return new { Runs = runs, Items = items.Select(i => new { Path = i.FullPath, Fields = i.FieldNames.ToDictionary(n => n, n => i[n]) }) };
        }

        /// <summary>
        /// The batch item, how many times it runs, and the items (ids or paths) whose fields are shown afterwards.
        /// </summary>
        public class BatchInput
        {
            public string Batch { get; set; }

            public int Runs { get; set; } = 1;

            public List<string> Show { get; set; } = new List<string>();
        }
    }
}
