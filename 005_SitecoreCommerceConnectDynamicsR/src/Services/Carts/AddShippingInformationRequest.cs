/*
 * Extends the shipping-info request with an order-level shipping option type, which must be given
 * at construction along with the cart and shipping lines the base takes.
 */
using Sitecore.Commerce.Entities.Shipping;
using System.Collections.Generic;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Carts
{
    public class AddShippingInformationRequest : Sitecore.Commerce.Services.Carts.AddShippingInfoRequest
    {
        public AddShippingInformationRequest(Commerce.Entities.Carts.Cart cart, List<Commerce.Entities.Carts.ShippingInfo> shippings, ShippingOptionType orderShippingOptionType)
            : base(cart, shippings)
        {
            // Checked only here; the public setter accepts any later value.
            Assert.IsNotNull(orderShippingOptionType, "orderShippingOptionType");

            this.OrderShippingOptionType = orderShippingOptionType;
        }

        public ShippingOptionType OrderShippingOptionType { get; set; }
    }
}
