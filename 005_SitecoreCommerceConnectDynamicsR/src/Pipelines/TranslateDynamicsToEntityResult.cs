/*
 * A generic result that keeps the translated Commerce Connect entity in the base Properties bag
 * under the "TranslatedEntity" key.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Services;
using Sitecore.Commerce.Entities;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateDynamicsToEntityResult<TCommerceConnect> : DynamicsResult where TCommerceConnect : Sitecore.Commerce.Entities.Entity
    {
        public TCommerceConnect TranslatedEntity
        {
            get
            {
                // The as cast yields null when the stored value is not a TCommerceConnect.
                return base.Properties["TranslatedEntity"] as TCommerceConnect;
            }

            set
            {
                base.Properties["TranslatedEntity"] = value;
            }
        }
    }
}
