/*
 * Converts a dynamically typed address record into a CommerceParty. GetTranslateDestination
 * creates the empty party through the entity factory, and Translate copies the record's fields
 * onto it, turning null or empty text into empty strings.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Customers
{
    using System.Globalization;
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
    using Sitecore.Commerce.Entities;

    public class TranslateAddressToEntity : TranslateDynamicsToEntity<TranslateAddressToEntityRequest, TranslateAddressToEntityResult, CommerceParty>
    {
        public TranslateAddressToEntity(IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }

        protected override void Translate(TranslateAddressToEntityRequest request, dynamic source, CommerceParty destination)
        {
            // Casting to object makes this base call statically bound rather than resolved at run
            // time.
            base.Translate(request, (object)source, destination);

            // RecordId becomes both ExternalId and PartyId, formatted with the invariant culture
            // so the text does not vary by locale.
            destination.ExternalId = (string)source.RecordId.ToString(CultureInfo.InvariantCulture);

            destination.PartyId = (string)source.RecordId.ToString(CultureInfo.InvariantCulture);
            destination.Email = (string)(!string.IsNullOrEmpty(source.Email) ? source.Email : string.Empty);
            destination.Address1 = (string)(!string.IsNullOrEmpty(source.Street) ? source.Street : string.Empty);

            // One state value fills State, RegionCode and RegionName, so a null State gives all
            // three an empty string.
            var state = !string.IsNullOrEmpty(source.State) ? source.State : string.Empty;
            destination.State = (string)state;
            destination.RegionCode = (string)state;
            destination.RegionName = (string)state;

            destination.City = (string)(!string.IsNullOrEmpty(source.City) ? source.City : string.Empty);
            destination.ZipPostalCode = (string)(!string.IsNullOrEmpty(source.ZipCode) ? source.ZipCode : string.Empty);

            // Country likewise fills both Country and CountryCode.
            var country = !string.IsNullOrEmpty(source.Country) ? source.Country : string.Empty;
            destination.Country = (string)country;
            destination.CountryCode = (string)country;

            destination.PhoneNumber = (string)(!string.IsNullOrEmpty(source.Phone) ? source.Phone : string.Empty);
            destination.Name = (string)(!string.IsNullOrEmpty(source.Name) ? source.Name : string.Empty);

            // IsPrimary has no fallback, so the cast fails at run time if the value is not a
            // boolean.
            destination.IsPrimary = (bool)source.IsPrimary;
        }

        protected override CommerceParty GetTranslateDestination(TranslateAddressToEntityRequest request)
        {
            return EntityFactory.Create<CommerceParty>("Party");
        }
    }
}
