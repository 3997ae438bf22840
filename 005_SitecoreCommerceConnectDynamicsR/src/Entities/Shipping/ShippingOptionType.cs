/*
 * Extends the commerce shipping option type with one extra named option; the private constructors
 * keep callers from creating the subclass itself.
 */
using System;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.Shipping
{
    [Serializable]
    public class ShippingOptionType : Sitecore.Commerce.Entities.Shipping.ShippingOptionType
    {
        private ShippingOptionType()
        {
        }

        private ShippingOptionType(int value, string name) : base(value, name)
        {
        }

        public static Sitecore.Commerce.Entities.Shipping.ShippingOptionType DeliverItemsIndividually
        {
            // Each read builds a new base-type instance with value 4 and this name.
            get { return new Sitecore.Commerce.Entities.Shipping.ShippingOptionType(4, "DeliverItemsIndividually"); }
        }
    }
}
