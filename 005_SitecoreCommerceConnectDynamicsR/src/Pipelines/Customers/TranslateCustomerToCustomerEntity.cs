/*
 * Converts a Dynamics customer object into a CommerceCustomer and copies mapped profile fields
 * into the customer's Properties bag. Translate runs the base translation, sets ExternalId from
 * the account number, then walks a property map that is read from the web.config profile section
 * and cached in a static field. A "PrimaryAddress" mapping is converted through the
 * "translate.addressToEntity" pipeline. Other mappings are copied by reflection.
 * GetTranslateDestination supplies the empty CommerceCustomer that Translate fills.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Reflection;
    using System.Web.Configuration;

    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Customers;

    /// <summary>
    /// Defines the TranslateCustomerToCustomerEntity type.
    /// </summary>
    public class TranslateCustomerToCustomerEntity:
        TranslateDynamicsToEntity<TranslateCustomerToCustomerEntityRequest, TranslateCustomerToCustomerEntityResult, CommerceCustomer>
    {
        #region Static members

        /// <summary>
        /// Holds the base properties
        /// </summary>
        private static Dictionary<string, string> _baseProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateCustomerToCustomerEntity"/> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public TranslateCustomerToCustomerEntity(IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the source through dynamic binding, so it needs AccountNumber, PrimaryAddress and
        /// Addresses members at run time.
        /// </summary>
        protected override void Translate(
            TranslateCustomerToCustomerEntityRequest request, 
            object source, 
            CommerceCustomer destination)
        {
            base.Translate(
                request, 
                source, 
                destination);
            dynamic customer = source;
            destination.ExternalId = customer.AccountNumber;
            // With a null or empty account number, only the base translation and ExternalId are
            // applied, and no profile properties are copied.
            if (!string.IsNullOrEmpty(customer.AccountNumber))
            {
                var props = GetProfileProperties();
                foreach (var prop in props)
                {
                    // Each map entry pairs a profile property name (Key) with a source member name
                    // (Value). "ExternalId" is skipped in the else branch because it was already
                    // set above.
                    if (prop.Value.Equals(
                        "PrimaryAddress", 
                        StringComparison.OrdinalIgnoreCase))
                    {
                        // If there is no primary address and Addresses is null or empty, no
                        // PrimaryAddress property is written at all.
                        if (customer.PrimaryAddress != null ||
                            (customer.Addresses != null && customer.Addresses.Length > 0))
                        {
                            // The primary address wins; otherwise the first element of Addresses
                            // is used as a fallback.
                            object addressToConvert = customer.PrimaryAddress != null
                                                          ? customer.PrimaryAddress
                                                          : customer.Addresses[0];
                            var convertReq = new TranslateAddressToEntityRequest
                                                 {
                                                     TranslateSource = addressToConvert
                                                 };
                            var sitecoreAddress =
                                PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest,
                                    TranslateAddressToEntityResult>(
                                    "translate.addressToEntity",
                                    convertReq);
                            // Stored under the literal key "PrimaryAddress" rather than prop.Key,
                            // so the profile property name is not used for this entry.
                            destination.Properties["PrimaryAddress"] = sitecoreAddress.TranslatedEntity;
                        }
                    }
                    else if (!prop.Value.Equals(
                        "ExternalId", 
                        StringComparison.OrdinalIgnoreCase))
                    {
                        // prop value is the property name of the source that we are copying into the destination properties
                        destination.Properties[prop.Key] = GetPropertyValue(
                            customer, 
                            prop.Value);
                    }
                }
            }
        }

        protected override CommerceCustomer GetTranslateDestination(TranslateCustomerToCustomerEntityRequest request)
        {
            // The instance comes from the entity factory under the name "CommerceCustomer", not
            // from a direct constructor call.
            var res = this.EntityFactory.Create<CommerceCustomer>("CommerceCustomer");

            return res;
        }

        /// <summary>
        /// Gets the profile properties.
        /// </summary>
        /// <returns>A dictionary of profile properties</returns>
        private static Dictionary<string, string> GetProfileProperties()
        {
            // The map is built on the first call and then reused, so later changes to the profile
            // configuration are not picked up.
            if (_baseProperties == null)
            {
                _baseProperties = new Dictionary<string, string>();

                var section = ConfigurationManager.GetSection("system.web/profile")as ProfileSection;

                // Only entries whose customProviderData starts with "ax|" (case-insensitive)
                // become mappings. For example, "ax|AccountNumber" splits into ["ax",
                // "AccountNumber"], which maps that profile property to the source member
                // AccountNumber.
                foreach (ProfilePropertySettings property in section.PropertySettings)
                {
                    string name = property.Name;
                    if (!string.IsNullOrEmpty(property.CustomProviderData) && 
                         property.CustomProviderData.StartsWith(
                         "ax|", 
                         StringComparison.OrdinalIgnoreCase))
                    {
                        var splitted = property.CustomProviderData.Split('|');

                        // Data with more than one separator, such as "ax|A|B", gives three parts
                        // and the entry is ignored. Dictionary.Add throws if two profile
                        // properties share a name.
                        if (splitted.Length <= 2)
                        {
                            _baseProperties.Add(
                                name, 
                                splitted[1]);
                        }
                    }
                }
            }

            return _baseProperties;
        }

        
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="src">The object to extract the property value from.</param>
        /// <param name="propName">Name of the property to extract from src.</param>
        /// <returns>
        /// Property value extracted from src <see cref="object"/> with the help of <paramref name="propName"/>.
        /// </returns>
        private static object GetPropertyValue(object src, string propName)
        {
            if (src != null && 
                 !string.IsNullOrEmpty(propName))
            {
                // Looks up a public property whose name matches exactly, including case.
                var property = src.GetType().GetProperty(propName);
                if (property != null)
                {
                    return property.GetValue(
                        src, 
                        null);
                }
            }

            // A null source, an empty name or a missing property all give an empty string, not
            // null, so the destination gets "" for unmatched mappings.
            return string.Empty;
        }

        #endregion
    }
}
