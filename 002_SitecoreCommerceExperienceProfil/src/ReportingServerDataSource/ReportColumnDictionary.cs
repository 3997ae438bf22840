using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource
{
    /// <summary>
    /// A dictionary for holding report column values.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors", Justification = "Will never be serialized.")]
    public class ReportColumnDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// Gets or sets the event data value.
        /// </summary>
        public CommercePageEventData EventData
        {
            // "as" yields null when the stored value is another type; a missing key throws from
            // the indexer.
            get { return this[ReportConstants.ParametersDictionaryKey.EventData] as CommercePageEventData; }
            set { this[ReportConstants.ParametersDictionaryKey.EventData] = value; }
        }

        /// <summary>
        /// Gets or sets the product count value.
        /// </summary>
        public int ProductCount
        {
            // Throws if the key is missing or holds a non-int; GetPopularProductsByAdditions
            // always sets it.
            get { return (int)this[ReportConstants.ParametersDictionaryKey.ProductCount]; }
            set { this[ReportConstants.ParametersDictionaryKey.ProductCount] = value; }
        }

        /// <summary>
        /// Gets or sets the product id value.
        /// </summary>
        public string ProductId
        {
            // A missing key throws rather than returning null.
            get { return this[ReportConstants.ParametersDictionaryKey.ProductId] as string; }
            set { this[ReportConstants.ParametersDictionaryKey.ProductId] = value; }
        }
    }
}
