/*
 * Result of a nearby-stores lookup, carrying the stores found as a read-only collection.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores
{
    public class GetNearbyStoresResult : DynamicsResult
    {
        public IReadOnlyCollection<Store> Stores { get; set; }
    }
}
