/*
 * A result that holds the translated Dynamics object, untyped, in the base Properties bag.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Services;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateEntityToDynamicsResult : DynamicsResult
    {
        /// <summary>
        /// Stored under the "TranslatedEntity" key, the same key used by the entity-direction
        /// result.
        /// </summary>
        public object TranslatedObject
        {
            get
            {
                return base.Properties["TranslatedEntity"] as object;
            }

            set
            {
                base.Properties["TranslatedEntity"] = value;
            }
        }
    }
}
