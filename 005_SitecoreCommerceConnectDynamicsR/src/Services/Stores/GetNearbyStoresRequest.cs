using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores
{
    /// <summary>
    /// Represents a request for GetNearbyStores operation.
    /// </summary>
    public class GetNearbyStoresRequest : DynamicsRequest
    {
        /// <summary>
        /// All three checks are on value types and always pass. No range is enforced on the
        /// coordinates or on distance.
        /// </summary>
        public GetNearbyStoresRequest(decimal latitude, decimal longitude, int distance)
        {
            Assert.ArgumentNotNull(latitude, "latitude");
            Assert.ArgumentNotNull(longitude, "longitude");
            Assert.ArgumentNotNull(distance, "distance");

            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Distance = distance;
        }

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        public decimal Latitude { get; set; }

        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        public decimal Longitude { get; set; }

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        public int Distance { get; set; }
    }
}
