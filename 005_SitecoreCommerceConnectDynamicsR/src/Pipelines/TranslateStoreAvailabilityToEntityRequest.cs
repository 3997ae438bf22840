using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Diagnostics;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate a Dynamics object into an StoreAvailability object.
    /// </summary>
    public class TranslateStoreAvailabilityToEntityRequest : TranslateDynamicsToEntityRequest
    {
        /// <summary>
        /// products must not be null. They are kept as given and not copied.
        /// </summary>
        public TranslateStoreAvailabilityToEntityRequest(IEnumerable<CommerceInventoryProduct> products)
        {
            Assert.IsNotNull(products, "products");

            this.Products = products;
        }

        /// <summary>
        /// Gets or sets the products that will contribute in the store availability.
        /// </summary>
        public IEnumerable<CommerceInventoryProduct> Products
        {
            get;
            set;
        }
    }
}
