namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Inventory
{
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Inventory;
    using System;
    using System.Globalization;
    using System.Linq;
    using CommerceEntities = Sitecore.Commerce.Entities.Inventory;
    using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;


    /// <summary>
    /// Translate the listing products from Microsoft Dynamics receipt to the Sitecore <see cref="StockInformation" /> entity.
    /// </summary>
    public class TranslateListingAvailableQuantityToEntity : TranslateDynamicsToEntity<TranslateAvailableQuantityToStockInformationRequest, TranslateAvailableQuantityToStockInformationResult, CommerceStockInformation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateListingAvailableQuantityToEntity" /> class.
        /// </summary>
        /// <param name="entityFactory">The <see cref="IEntityFactory" /> instance.</param>
        public TranslateListingAvailableQuantityToEntity(IEntityFactory entityFactory)
          : base(entityFactory)
        {
        }

        /// <summary>
        /// Translates the specified source.
        /// </summary>
        /// <param name="request">The request for this operation.</param>
        /// <param name="source">The source listings receipt.</param>
        /// <param name="destination">The destination entity for the result.</param>
        protected override void Translate(TranslateAvailableQuantityToStockInformationRequest request, dynamic source, CommerceStockInformation destination)
        {
            base.Translate(request, (object)source, destination);
            // Despite its name, this variable refers to the source listing, not the destination.
            dynamic dynamicDestination = source;
            destination.Product = EntityFactory.Create<CommerceInventoryProduct>("InventoryProduct");
            dynamic listingId = Convert.ToString(dynamicDestination.ListingId);

            // A listing ID can match either a product ID or a variant ID, compared
            // case-insensitively; the first match wins. The cast assumes every requested product
            // is a CommerceInventoryProduct, otherwise it throws.
            var existingStockInformation = request.Products.FirstOrDefault(p => (!string.IsNullOrEmpty(p.ProductId) && p.ProductId.Equals(listingId, StringComparison.OrdinalIgnoreCase)) || (!string.IsNullOrEmpty(((CommerceInventoryProduct)p).VariantId) && ((CommerceInventoryProduct)p).VariantId.Equals(listingId, StringComparison.OrdinalIgnoreCase))) as CommerceInventoryProduct;

            // No requested product matched, so the listing ID becomes the product ID of the
            // freshly created product.
            if (existingStockInformation == null)
            {
                destination.ProductId = listingId;
                destination.Product.ProductId = listingId;
            }
            else
            {
                // Reusing the requested product keeps its catalog and variant details, instead of
                // the blank product created above.
                destination.Product = existingStockInformation;
                destination.ProductId = existingStockInformation.ProductId;

                // When the match has a variant, the listing ID is the variant's, so it goes in
                // VariantId while ProductId stays the parent's.
                if (!string.IsNullOrEmpty(existingStockInformation.VariantId))
                {
                    destination.VariantId = listingId;
                }
            }

            // Invariant culture keeps parsing of a string quantity independent of server locale; a
            // fractional value is rounded, so 2.6 becomes 3.
            dynamic inventoryCount = Convert.ToInt64(dynamicDestination.AvailableQuantity, CultureInfo.InvariantCulture);
            destination.OnHandQuantity = inventoryCount;
            destination.Count = inventoryCount;
            destination.UnitOfMeasure = dynamicDestination.UnitOfMeasure;
            // The status tests the raw quantity, not the converted count, so zero or a negative
            // quantity means out of stock.
            destination.Status = dynamicDestination.AvailableQuantity > 0 ? CommerceEntities.StockStatus.InStock : CommerceEntities.StockStatus.OutOfStock;
        }

        /// <summary>
        /// Gets the translate destination.
        /// </summary>
        /// <param name="request">The request for this operation.</param>
        /// <returns>
        /// The destination entity.
        /// </returns>
        protected override CommerceStockInformation GetTranslateDestination(TranslateAvailableQuantityToStockInformationRequest request)
        {
            return EntityFactory.Create<CommerceStockInformation>("StockInformation");
        }
    }
}
