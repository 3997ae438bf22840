using Sitecore.Commerce.Connect.DynamicsRetail.Services;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    /// <summary>
    /// Defines a request to translate an source object to an CommerceConnect object.
    /// </summary>
    public class TranslateDynamicsToEntityRequest : DynamicsRequest
    {
        /// <summary>
        /// Gets or sets the Dynamics object that will be converted.
        /// </summary>
        public object TranslateSource
        {
            get
            {
                // Shares the "TranslateSource" key with TranslateEntityToDynamicsRequest, so
                // processors can read the source the same way in both directions.
                return base.Properties["TranslateSource"] as object;
            }

            set
            {
                base.Properties["TranslateSource"] = value;
            }
        }
    }
}
