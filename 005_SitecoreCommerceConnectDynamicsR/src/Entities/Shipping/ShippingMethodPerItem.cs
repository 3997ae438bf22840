/*
 * Pairs one line identifier with the shipping methods offered for it, keeping both values in the
 * base entity's property bag.
 */
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Shipping;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.Shipping
{
    public class ShippingMethodPerItem : Entity
    {
        public ShippingMethodPerItem()
        {
            // Starts with an empty list, so the collection is not null unless a caller sets it;
            // List<ShippingMethod> satisfies the read-only interface.
            this.ShippingMethods = new List<ShippingMethod>();
        }

        public string LineId
        {
            get
            {
                return base.GetPropertyValue("LineId") as string;
            }
            set
            {
                base.SetPropertyValue("LineId", value);
            }
        }

        public IReadOnlyCollection<ShippingMethod> ShippingMethods
        {
            // The as cast yields null if the stored value is not an
            // IReadOnlyCollection<ShippingMethod>.
            get { return base.GetPropertyValue("ShippingMethods") as IReadOnlyCollection<ShippingMethod>; }
            set { base.SetPropertyValue("ShippingMethods", value); }
        }
    }
}
