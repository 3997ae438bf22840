using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
using Sitecore.Commerce.Connect.DynamicsRetail.Services;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Base request for converting a connector entity to a back-office object. Both values are kept
    /// in the Properties bag under fixed keys.
    /// </summary>
    public class TranslateEntityToDynamicsRequest<TCommerceConnect> : DynamicsRequest where TCommerceConnect : Sitecore.Commerce.Entities.Entity
    {
        /// <summary>
        /// Gets or sets the CommerceConnect object that will be converted.
        /// </summary>
        public TCommerceConnect TranslateSource
        {
            get
            {
                // The cast with "as" returns null when the stored value is a different type.
                return base.Properties["TranslateSource"] as TCommerceConnect;
            }

            set
            {
                base.Properties["TranslateSource"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Dynamics object to which the source will be converted.
        /// </summary>
        public object TranslateDestination
        {
            get
            {
                // The keys "TranslateSource" and "TranslateDestination" must match what the
                // pipeline processors read.
                return base.Properties["TranslateDestination"] as object;
            }

            set
            {
                base.Properties["TranslateDestination"] = value;
            }
        }
    }
}
