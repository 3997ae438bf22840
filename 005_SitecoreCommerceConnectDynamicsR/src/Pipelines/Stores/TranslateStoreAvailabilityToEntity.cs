/*
 * Turns one dynamic store record from the Dynamics service into a StoreAvailability entity by
 * copying its store fields and building its address through a separate address-translation
 * pipeline. It then converts each product availability item into a stock-information entity linked
 * to one of the request's products. The pipeline framework calls GetTranslateDestination to create
 * the empty entity, and Translate then fills it.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Stores
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Sitecore.Commerce.Connect.CommerceServer;
    using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Inventory;

    /// <summary>
    /// Translates the store availability from the Dynamics model to the entity model
    /// </summary>
    public class TranslateStoreAvailabilityToEntity : TranslateDynamicsToEntity<TranslateStoreAvailabilityToEntityRequest, TranslateStoreAvailabilityToEntityResult, StoreAvailability>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateStoreAvailabilityToEntity" /> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public TranslateStoreAvailabilityToEntity(IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        /// <summary>
        /// Translates the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        protected override void Translate(TranslateStoreAvailabilityToEntityRequest request, dynamic source, StoreAvailability destination)
        {
            // Casting to object makes this call bind statically to the base method instead of
            // being resolved dynamically at runtime.
            base.Translate(request, (object)source, destination);

            // The products are materialized once, so the per-item lookup below does not
            // re-enumerate the request's sequence.
            var products = request.Products.ToList();

            destination.ExternalId = source.StoreId;
            // A null store name becomes an empty string, so Name is never null.
            destination.Name = !string.IsNullOrEmpty(source.StoreName) ? source.StoreName : string.Empty;
            destination.Latitude = source.Latitude;
            destination.Longitude = source.Longitude;
            destination.Distance = source.Distance;
            destination.Address = GetTranslateAddress(source);

            // When there are no availability items, the method returns here and leaves
            // ProductAvailabilities as the factory created it.
            if (source.ProductAvailabilities == null || source.ProductAvailabilities.Length <= 0)
            {
                return;
            }

            var productAvailabilities = new List<CommerceStockInformation>();
            foreach (StoreProductAvailabilityService.StoreProductAvailabilityItem item in source.ProductAvailabilities)
            {
                var stockInformation = this.EntityFactory.Create<CommerceStockInformation>("StockInformation");
                // The quantity is converted to a 64-bit count using invariant culture, so the
                // server's locale cannot change the result.
                stockInformation.OnHandQuantity = Convert.ToInt64(item.AvailableQuantity, CultureInfo.InvariantCulture);
                stockInformation.InventoryCatalogName = item.InventoryLocationId;
                // The first product whose VariantId or ProductId equals the item id, ignoring
                // case, is linked. For example, item "ABC" matches a variant "abc". When nothing
                // matches, Product is null.
                stockInformation.Product = products.FirstOrDefault(p => (p.VariantId != null && p.VariantId.Equals(item.ItemId, StringComparison.OrdinalIgnoreCase)) || p.ProductId.Equals(item.ItemId, StringComparison.OrdinalIgnoreCase));
                productAvailabilities.Add(stockInformation);
            }

            // The new list replaces any existing collection on the entity.
            destination.ProductAvailabilities = productAvailabilities;
        }

        /// <inheritdoc/>
        protected override StoreAvailability GetTranslateDestination(TranslateStoreAvailabilityToEntityRequest request)
        {
            return this.EntityFactory.Create<StoreAvailability>("StoreAvailability");
        }

        /// <summary>
        /// Builds the store's party/address by passing the whole source record to the address
        /// pipeline.
        /// </summary>
        protected virtual CommerceParty GetTranslateAddress(object source)
        {
            var request = new TranslateAddressToEntityRequest
            {
                TranslateSource = source
            };

            var result = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", request);

            // Whatever entity that pipeline produced is returned unchanged.
            return result.TranslatedEntity;
        }
    }
}
