/*
 * Loads a contact's outcomes, keeps those whose definition is in the configured id list, and turns
 * them into a DataTable stored in Args.QueryResult. ProcessReport fixes the order of steps: read
 * the ids and custom-value keys, fetch the outcomes, build the schema, call ProcessOutcome for
 * each selected outcome, then call EndProcessOutcomes. By default each outcome becomes one row
 * with its ids, time, monetary value and a JSON object of the chosen custom values. Subclasses
 * override the virtual steps to aggregate instead of writing a row per outcome.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Sitecore.Analytics.Outcome.Model;
using Sitecore.Data;
#endregion

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Outcomes
{
    public class GetOutcomes : ConnectReportServerProcessorBase
    {
        private List<Guid> _outcomeIdList = new List<Guid>();

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<string> CustomValueKeyList { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        public List<Guid> OutcomeIdList
        {
            get => _outcomeIdList;
            set => _outcomeIdList = value;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "Set in a calling method.")]
        public override void ProcessReport()
        {
            OutcomeIdList = GetItemIds();
            CustomValueKeyList = GetCustomValueKeys();

            var outcomes = new List<ContactOutcome>();
            // A blank ViewEntityId means every outcome of the contact is loaded. Otherwise only
            // the one outcome with that id is fetched.
            if (string.IsNullOrWhiteSpace(Args.ReportParameters.ViewEntityId))
            {
                var results = OutcomeManager.GetForEntity<ContactOutcome>(new ID(Args.ReportParameters.ContactId));
                outcomes.AddRange(results);
            }
            else
            {
                var result = OutcomeManager.Get<ContactOutcome>(new ID(Args.ReportParameters.ViewEntityId));
                outcomes.Add(result);
            }

            var outcomeRows = new DataTable();
            BuildTableSchema(outcomeRows);

            // An empty id list applies no filter. For example, a list holding only X keeps just
            // the outcomes whose DefinitionId is X.
            var selectedOutcomes = outcomes.Where(o => OutcomeIdList.Count == 0 || OutcomeIdList.Contains(o.DefinitionId.ToGuid()));

            foreach (var outcome in selectedOutcomes)
            {
                ProcessOutcome(outcomeRows, outcome);
            }

            // This runs after the loop even when nothing was selected, so aggregating subclasses
            // decide for themselves whether to write a row.
            EndProcessOutcomes(outcomeRows);

            Args.QueryResult = outcomeRows;
        }

        protected virtual void ProcessOutcome(DataTable pageEventsTable, ContactOutcome outcome)
        {
            var row = pageEventsTable.NewRow();
            BuildRow(row, outcome);
            pageEventsTable.Rows.Add(row);
        }

        protected virtual void EndProcessOutcomes(DataTable pageEventsTable)
        {
        }

        protected virtual void BuildTableSchema(DataTable outcomes)
        {
            // The invariant culture keeps the table's formatting and comparisons independent of
            // the server's locale.
            outcomes.Locale = CultureInfo.InvariantCulture;
            outcomes.Columns.Add("OutcomeId", typeof(Guid));
            outcomes.Columns.Add("DefinitionId", typeof(Guid));
            outcomes.Columns.Add("EntityId", typeof(Guid));
            outcomes.Columns.Add("DateTime", typeof(DateTime));
            outcomes.Columns.Add("MonetaryValue", typeof(decimal));
            outcomes.Columns.Add("InteractionId", typeof(Guid));
            outcomes.Columns.Add("CustomValues", typeof(string));
        }

        protected virtual void BuildRow(DataRow row, ContactOutcome contactOutcome)
        {
            row["OutcomeId"] = contactOutcome.Id.ToGuid();
            row["DefinitionId"] = contactOutcome.DefinitionId.ToGuid();
            row["EntityId"] = contactOutcome.EntityId.ToGuid();
            row["DateTime"] = contactOutcome.DateTime;
            row["MonetaryValue"] = contactOutcome.MonetaryValue;

            // When the outcome has no InteractionId, the cell stays DBNull, the default value of a
            // new row.
            if (contactOutcome.InteractionId != null)
            {
                row["InteractionId"] = contactOutcome.InteractionId.ToGuid();
            }

            if (contactOutcome.CustomValues != null)
            {
                var local = new Dictionary<string, string>();
                // Only the keys in CustomValueKeyList are copied. A key missing from the outcome's
                // values is skipped.
                foreach (var customValueKey in CustomValueKeyList)
                {
                    if (contactOutcome.CustomValues.ContainsKey(customValueKey))
                    {
                        local.Add(customValueKey, contactOutcome.CustomValues[customValueKey]);
                    }
                }

                // When no configured key matched, the CustomValues cell is left DBNull instead of
                // holding an empty JSON object.
                if (local.Count > 0)
                {
                    row["CustomValues"] = JsonConvert.SerializeObject(local);
                }
            }
        }
    }
}
