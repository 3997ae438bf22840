using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Diagnostics;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores
{
    /// <summary>
    /// Represents a request for GetNearbyStoresWithAvailability operation.
    /// </summary>
    public class GetNearbyStoresWithAvailabilityRequest : DynamicsRequest
    {
        /// <summary>
        /// The decimal checks always pass because value types are never null. Only products is
        /// really validated.
        /// </summary>
        public GetNearbyStoresWithAvailabilityRequest(decimal latitude, decimal longitude, IEnumerable<CommerceInventoryProduct> products)
        {
            Assert.ArgumentNotNull(latitude, "latitude");
            Assert.ArgumentNotNull(longitude, "longitude");
            Assert.ArgumentNotNull(products, "products");

            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Products = products;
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
        /// Gets or sets the products.
        /// </summary>
        public IEnumerable<CommerceInventoryProduct> Products { get; set; }
    }
}
