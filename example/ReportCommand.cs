using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.Data.DataAccess;
using Sitecore.Analytics.Model;
using Sitecore.Analytics.Outcome.Model;
using Sitecore.Analytics.Tracking;
using Sitecore.Cintel.Reporting;
using Sitecore.Data;

namespace Example
{
    /// <summary>
    /// report &lt;view&gt; [&lt;outcome id&gt;] &lt;contact.json&gt;: loads the contact, its interactions and its outcomes
    /// from the file into the host's stores, runs the contact profile view as the host does (its pipeline, then
    /// its transformer), and returns the view's rows, one line each, and the notifications.
    /// </summary>
    public static class ReportCommand
    {
        public static object Run(string[] args)
        {
            var input = Program.ReadInput<ContactInput>(args[args.Length - 1]);
            ContactRepository.Contacts.Add(new Contact { ContactId = input.ContactId, Identifier = input.Identifier });
            foreach (var interaction in input.Interactions)
            {
                interaction.ContactId = input.ContactId;
                DataAdapterManager.Provider.Interactions.Add(interaction);
            }

            foreach (var outcome in input.Outcomes)
            {
                var contactOutcome = new ContactOutcome
                {
                    Id = new ID(outcome.Id), DefinitionId = new ID(outcome.DefinitionId), EntityId = new ID(input.ContactId),
                    InteractionId = outcome.InteractionId == null ? null : new ID(outcome.InteractionId.Value), DateTime = outcome.DateTime, MonetaryValue = outcome.MonetaryValue,
                };
                foreach (var value in outcome.CustomValues)
                    contactOutcome.CustomValues[value.Key] = value.Value.Type == JTokenType.String ? (string)value.Value : value.Value.ToString(Formatting.None);
                OutcomeManager.Outcomes.Add(contactOutcome);
            }

            var result = ProfileReports.Run(input.ContactId, args[0], args.Length > 2 ? args[1] : null);
            return new
            {
                Rows = result.Table.Rows.Cast<DataRow>().Select(r => string.Join(", ", result.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ": " + r[c]))),
                Notifications = result.Notifications.Select(n => n.MessageType + " " + n.Id + ": " + n.Text),
            };
        }

        public class ContactInput
        {
            public Guid ContactId { get; set; }

            public string Identifier { get; set; }

            public List<VisitData> Interactions { get; } = new List<VisitData>();

            public List<OutcomeInput> Outcomes { get; } = new List<OutcomeInput>();
        }

        /// <summary>
        /// An outcome of the contact; its custom values may be written as JSON values, which are stored as text.
        /// </summary>
        public class OutcomeInput
        {
            public Guid Id { get; set; }

            public Guid DefinitionId { get; set; }

            public Guid? InteractionId { get; set; }

            public DateTime DateTime { get; set; }

            public decimal MonetaryValue { get; set; }

            public Dictionary<string, JToken> CustomValues { get; } = new Dictionary<string, JToken>();
        }
    }
}
