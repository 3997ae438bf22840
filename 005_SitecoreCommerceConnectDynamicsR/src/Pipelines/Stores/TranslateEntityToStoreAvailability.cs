/*
 * Copies a store-availability entity onto a Dynamics-side object after the base translation runs,
 * setting store identity, coordinates, distance and address fields by name.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Stores
{
    public class TranslateEntityToStoreAvailability : TranslateEntityToDynamics<TranslateEntityToStoreAvailabilityRequest, TranslateEntityToStoreAvailabilityResult, StoreAvailability>
    {
        protected override void Translate(StoreAvailability source, object destination, TranslateEntityToStoreAvailabilityResult result)
        {
            // The base translation runs first, so the assignments below win over any same-named
            // values it set.
            base.Translate(source, destination, result);

            // Members are bound at run time, so each name below must match a member the
            // destination accepts.
            dynamic dynamicsEntity = destination;

            dynamicsEntity.StoreId = source.ExternalId;
            // A null name is stored as an empty string.
            dynamicsEntity.StoreName = string.IsNullOrEmpty(source.Name) ? string.Empty : source.Name;
            dynamicsEntity.Latitude = source.Latitude;
            dynamicsEntity.Longitude = source.Longitude;
            dynamicsEntity.Distance = source.Distance;
            // Address is dereferenced for every field from here on, so a null Address fails here.
            dynamicsEntity.Name = source.Address.Name;
            dynamicsEntity.Street = source.Address.Address1;
            dynamicsEntity.City = source.Address.City;
            dynamicsEntity.State = source.Address.State;
            dynamicsEntity.Country = source.Address.Country;
            dynamicsEntity.ZipCode = source.Address.ZipPostalCode;
            dynamicsEntity.Phone = source.Address.PhoneNumber;
            dynamicsEntity.Email = source.Address.Email;
            dynamicsEntity.IsPrimary = source.Address.IsPrimary;
        }
    }
}
