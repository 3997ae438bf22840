// Stand-in for the host's contact analytics stores: interactions, outcomes and contacts, kept in memory and filled by
// the program that loads them (the example's report command, or a test).
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.DataAccess;
using Sitecore.Analytics.Model;
using Sitecore.Analytics.Tracking;
using Sitecore.Data;

namespace Sitecore.Analytics.DataAccess
{
    public class InteractionLoadOptions
    {
        public InteractionLoadOptions(Guid contactId, int startIndex, int count)
        {
            this.ContactId = contactId;
            this.StartIndex = startIndex;
            this.Count = count;
        }

        public Guid ContactId { get; private set; }

        public int StartIndex { get; private set; }

        public int Count { get; private set; }
    }
}

namespace Sitecore.Analytics.Data.DataAccess
{
    public class InteractionStore
    {
        public List<VisitData> Interactions { get; } = new List<VisitData>();

        /// <summary>
        /// The contact's interactions in the order they started, from the start index, at most count.
        /// </summary>
        public IEnumerable<T> LoadInteractions<T>(InteractionLoadOptions options) where T : VisitData
        {
            return this.Interactions.Where(i => i.ContactId == options.ContactId).OrderBy(i => i.StartDateTime)
                .Skip(options.StartIndex).Take(options.Count).OfType<T>().ToList();
        }
    }

    public static class DataAdapterManager
    {
        public static InteractionStore Provider { get; } = new InteractionStore();
    }
}

namespace Sitecore.Analytics.Outcome.Model
{
    /// <summary>
    /// Outcome values by key; a key the outcome lacks reads as null.
    /// </summary>
    public class OutcomeValues : Dictionary<string, string>
    {
        public new string this[string key]
        {
            get { return this.TryGetValue(key, out var value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public class ContactOutcome
    {
        public ID Id { get; set; }

        public ID DefinitionId { get; set; }

        public ID EntityId { get; set; }

        public ID InteractionId { get; set; }

        public DateTime DateTime { get; set; }

        public decimal MonetaryValue { get; set; }

        public OutcomeValues CustomValues { get; set; } = new OutcomeValues();
    }

    public static class OutcomeManager
    {
        public static List<ContactOutcome> Outcomes { get; } = new List<ContactOutcome>();

        public static IEnumerable<T> GetForEntity<T>(ID entityId) where T : ContactOutcome
        {
            return Outcomes.Where(o => o.EntityId == entityId).OrderBy(o => o.DateTime).OfType<T>().ToList();
        }

        /// <summary>
        /// The outcome with that id, or null.
        /// </summary>
        public static T Get<T>(ID outcomeId) where T : ContactOutcome
        {
            return Outcomes.OfType<T>().FirstOrDefault(o => o.Id == outcomeId);
        }
    }
}

namespace Sitecore.Analytics.Tracking
{
    public class Contact
    {
        public Guid ContactId { get; set; }

        /// <summary>
        /// The identifier of a known contact, e.g. its user name; null for an anonymous one.
        /// </summary>
        public string Identifier { get; set; }

        public Dictionary<string, object> Facets { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The contact's facet of that name, created as the type configured under &lt;contactFacets&gt; when new.
        /// </summary>
        public T GetFacet<T>(string facetName) where T : class
        {
            if (!this.Facets.TryGetValue(facetName, out var facet))
                this.Facets[facetName] = facet = Sitecore.Configuration.Factory.CreateObject("contactFacets/" + facetName, true);
            return (T)facet;
        }
    }
}

namespace Sitecore.Analytics.Model
{
    public enum LeaseOwnerType
    {
        WebCluster,
        OutOfRequestWorker,
    }

    public class LeaseOwner
    {
        public LeaseOwner(string identifier, LeaseOwnerType type)
        {
            this.Identifier = identifier;
            this.Type = type;
        }

        public string Identifier { get; private set; }

        public LeaseOwnerType Type { get; private set; }
    }
}

namespace Sitecore.Analytics.DataAccess
{
    public enum LockAttemptStatus
    {
        Success,
        NotFound,
        AlreadyLocked,
    }

    public class LockAttemptResult<T>
    {
        public LockAttemptResult(LockAttemptStatus status, T lockedObject)
        {
            this.Status = status;
            this.Object = lockedObject;
        }

        public LockAttemptStatus Status { get; private set; }

        public T Object { get; private set; }
    }
}

namespace Sitecore.Analytics.Data.DataAccess.MongoDb
{
    /// <summary>
    /// Knows the model extension types that contacts may carry.
    /// </summary>
    public class MongoDbObjectMapper
    {
        public static MongoDbObjectMapper Instance { get; } = new MongoDbObjectMapper();

        public List<Type> ModelExtensions { get; } = new List<Type>();

        public void RegisterModelExtension<T>()
        {
            if (!this.ModelExtensions.Contains(typeof(T)))
                this.ModelExtensions.Add(typeof(T));
        }
    }
}

namespace Sitecore.Analytics.Data
{
    public class ContactSaveOptions
    {
        public ContactSaveOptions(bool release, LeaseOwner owner, TimeSpan? leaseExtension)
        {
            this.Release = release;
            this.Owner = owner;
        }

        public bool Release { get; private set; }

        public LeaseOwner Owner { get; private set; }
    }

    public abstract class ContactRepositoryBase
    {
        public abstract Contact LoadContactReadOnly(Guid contactId);

        /// <summary>
        /// The known contact with that identifier, new if there is none yet.
        /// </summary>
        public virtual LockAttemptResult<Contact> TryLoadContact(string identifier, LeaseOwner leaseOwner, TimeSpan leaseDuration)
        {
            lock (ContactRepository.Contacts)
            {
                var contact = ContactRepository.Contacts.FirstOrDefault(c => c.Identifier == identifier) ?? new Contact { ContactId = Guid.NewGuid(), Identifier = identifier };
                return new LockAttemptResult<Contact>(LockAttemptStatus.Success, contact);
            }
        }

        public virtual void SaveContact(Contact contact, ContactSaveOptions options)
        {
            lock (ContactRepository.Contacts)
            {
                if (!ContactRepository.Contacts.Contains(contact))
                    ContactRepository.Contacts.Add(contact);
            }
        }
    }

    public class ContactRepository : ContactRepositoryBase
    {
        public static List<Contact> Contacts { get; } = new List<Contact>();

        /// <summary>
        /// The stored contact, or an anonymous contact with that id.
        /// </summary>
        public override Contact LoadContactReadOnly(Guid contactId)
        {
            return Contacts.FirstOrDefault(c => c.ContactId == contactId) ?? new Contact { ContactId = contactId };
        }
    }
}
