/*
 * Channel entity grouping catalogs, categories, attributes, relationships and routes, plus channel
 * settings as plain strings. The collection properties are getter-only, so callers fill the lists
 * in place and cannot swap them. Every list but Routes is created with the instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceChannel : CommerceEntity
    {
        /// <summary>
        /// A list of pairs rather than a dictionary, so duplicate keys are kept and lookup by key
        /// is a linear scan.
        /// </summary>
        private readonly List<KeyValuePair<string, CommerceAttribute>> attributes = new List<KeyValuePair<string, CommerceAttribute>>();
        private readonly List<CommerceCatalog> catalogs = new List<CommerceCatalog>();
        private readonly List<CommerceCategory> commerceCategories = new List<CommerceCategory>();
        private readonly List<CommerceRelationship> relationships = new List<CommerceRelationship>();
        /// <summary>
        /// Left null until Routes is first read.
        /// </summary>
        private List<CommerceRoute> routes;

        public string ExternalChannelId { get; set; }
        public string Provider { get; set; }
        public string CountryRegionISOCode { get; set; }

        public List<CommerceCategory> Categories
        {
            get { return commerceCategories; }
        }

        public List<CommerceCatalog> Catalogs
        {
            get { return catalogs; }
        }

        public List<KeyValuePair<string, CommerceAttribute>> Attributes
        {
            get { return attributes; }
        }

        public List<CommerceRelationship> Relationships
        {
            get { return relationships; }
        }

        public string ExtractProvider { get; set; }
        public bool Enabled { get; set; }
        public string BingMapsApiKey { get; set; }
        public string CompanyCurrency { get; set; }
        public string CountryRegionId { get; set; }
        public string DefaultLanguageId { get; set; }
        public string TimeZoneInfoId { get; set; }
        public string CategoryHierarchyId { get; set; }
        public string PublishStatus { get; set; }
        public string PublishStatusMessage { get; set; }
        public string DefaultCustomerAccount { get; set; }
        public string OnlineChannelName { get; set; }
        public string Languages { get; set; }
        public string Currencies { get; set; }

		public List<CommerceRoute> Routes
        {
            get
            {
	            // Creates the list on first read and stores it, so later reads return the same
	            // list.
	            return routes ?? (routes = new List<CommerceRoute>());
            }
        }
    }
}
