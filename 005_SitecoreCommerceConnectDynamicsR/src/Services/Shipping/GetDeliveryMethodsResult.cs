using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Shipping;
using Sitecore.Commerce.Services.Shipping;
using System.Collections.ObjectModel;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Shipping
{
    /// <summary> 
    ///  Represents the results from getting options for shipping an item.
    /// </summary> 
    public class GetDeliveryMethodsResult : GetShippingMethodsResult
    {
        /// <summary>
        /// Gets or sets the ShippingMethodsPerItems.
        /// </summary>
        public ReadOnlyCollection<ShippingMethodPerItem> ShippingMethodsPerItems { get; set; }
    }
}
