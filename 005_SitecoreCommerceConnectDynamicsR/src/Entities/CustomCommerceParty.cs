/*
 * Adds a serializable primary-address flag to a commerce party, kept in the base property bag
 * under the key "IsPrimary" rather than in a field.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using System;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities
{
    [Serializable]
    public class CustomCommerceParty : CommerceParty
    {
        /// <summary>
        /// Indicates whether or not the party is the primary address
        /// </summary>
        public bool IsPrimary
        {
            get
            {
                var isPrimary = base.GetPropertyValue("IsPrimary");
                // A party whose flag was never set reads as false instead of failing on the cast.
                return isPrimary == null ? false : (bool)isPrimary;
            }
            set
            {
                base.SetPropertyValue("IsPrimary", value);
            }
        }
    }
}
