/*
 * Result of a nearby-stores lookup with availability, carrying the store availabilities as a
 * read-only collection.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores
{
    public class GetNearbyStoresWithAvailabilityResult : DynamicsResult
    {
        public IReadOnlyCollection<StoreAvailability> Stores { get; set; }
    }
}
