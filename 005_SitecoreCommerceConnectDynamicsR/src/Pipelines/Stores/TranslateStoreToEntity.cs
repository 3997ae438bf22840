/*
 * Turns a Dynamics Retail store object into a Store entity. A factory-made destination receives
 * the store's identity, name, coordinates and distance. Its address comes from running the
 * separate address-translation pipeline on the same source object.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Stores
{
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
    using Sitecore.Commerce.Entities;
    using System;

    public class TranslateStoreToEntity : TranslateDynamicsToEntity<TranslateStoreToEntityRequest, TranslateStoreToEntityResult, Store>
    {
        public TranslateStoreToEntity(IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        protected override void Translate(TranslateStoreToEntityRequest request, object source, Store destination)
        {
            base.Translate(request, source, destination);
            // Members are bound at runtime, so a source lacking any of them throws a binder
            // exception instead of leaving a default.
            dynamic dynSource = source;
            destination.ExternalId = dynSource.StoreId;
            // Name is never left null: a null or empty StoreName becomes string.Empty.
            destination.Name = String.IsNullOrEmpty(dynSource.StoreName) ? string.Empty : dynSource.StoreName;
            destination.Latitude = dynSource.Latitude;
            destination.Longitude = dynSource.Longitude;
            destination.Distance = dynSource.Distance;

            // Store Addresses
            destination.Address = GetTranslateAddress(source);
        }

        protected override Store GetTranslateDestination(TranslateStoreToEntityRequest request)
        {
            return EntityFactory.Create<Store>("Store");
        }

        protected virtual global::Sitecore.Commerce.Connect.CommerceServer.Orders.Models.CommerceParty GetTranslateAddress(object source)
        {
            // The whole store object, not a nested part, is handed to the
            // translate.addressToEntity pipeline, and whatever entity that pipeline produced is
            // returned.
            var addressSource = new TranslateAddressToEntityRequest() { TranslateSource = source };
            var addressResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", addressSource);
			return addressResult.TranslatedEntity;
        }
    }
}
