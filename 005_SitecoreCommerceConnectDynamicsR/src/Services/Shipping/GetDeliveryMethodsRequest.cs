/*
 * A shipping methods request for a shipping option and an optional party, passing null as the
 * base's third argument. The constructor does not set Cart or Lines, so both stay null until
 * assigned.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Shipping;
using Sitecore.Commerce.Services.Shipping;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Shipping
{
    public class GetDeliveryMethodsRequest : GetShippingMethodsRequest
    {
        public GetDeliveryMethodsRequest(ShippingOption shippingOption, Party party = null)
            : base(shippingOption, party, null)
        {
        }

        public CommerceCart Cart { get; set; }

        public List<CommerceCartLine> Lines { get; set; }
    }
}
