/*
 * Builds stock entries for search indexing from quantities returned by the retail availability
 * service. Products are grouped by catalog, the catalog's channel opens a client, and the listing
 * IDs of the whole group go out in one call. Each product of a group that comes back with
 * quantities becomes an entry through PopulateStockInformation, whose location list and stock
 * tests are virtual hooks.
 */
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Commerce.Services.Inventory;
using Sitecore.Diagnostics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Inventory
{
    public class StockStatusForIndexing : DynamicsPipelineServiceProcessor<IStoreProductAvailabilityServiceChannel>
    {
        public StockStatusForIndexing(IEntityFactory entityFactory)
        {
            Assert.ArgumentNotNull(entityFactory, "entityFactory");

            this.EntityFactory = entityFactory;
        }

        public IEntityFactory EntityFactory { get; private set; }

        public override void Process(ServicePipelineArgs args)
        {
            StockStatusForIndexingRequest request;
            StockStatusForIndexingResult result;

            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.ArgumentNotNull(request.Products, "request.Products");

                // Null products are dropped before grouping, and each catalog name forms one
                // group; two products from catalog A and one from B lead to two service calls.
                var productGroups = from CommerceInventoryProduct product in request.Products
                                    where product != null
                                    group product by product.CatalogName;
                var indexStockInformationList = new List<IndexStockInformation>();

                foreach (var productGroup in productGroups)
                {
                    var catalog = this.GetCatalog(productGroup.Key);
                    // A catalog with no ChannelId property, or a null one, falls back to an empty
                    // channel string; a non-string value gives null through the as cast.
                    var channel = (catalog.HasProperty("ChannelId") && catalog["ChannelId"] != null) ? catalog["ChannelId"] as string : string.Empty;
                    
                    var listingIds = GetListingIdsFromGroup(productGroup);

                    using (var client = GetClient(channel))
                    {
                        var response = client.GetListingAvailableQuantities(listingIds.Distinct().ToArray());

                        // Each group overwrites Success, so after the loop it reflects the last
                        // group processed.
                        result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                        if (result.Success && response.ListingAvailableQuantities != null && response.ListingAvailableQuantities.Any())
                        {
                            // The shared list is attached by the first group that has quantities
                            // and grows with later groups; if no group has any,
                            // IndexStockInformation stays as it was.
                            result.IndexStockInformation = indexStockInformationList;

                            // Every product of the group gets an entry, including those whose IDs
                            // failed to parse; they match no availability and come back with empty
                            // location lists.
                            indexStockInformationList.AddRange(productGroup.Select(p => (IndexStockInformation)this.PopulateStockInformation(p, request, result, response.ListingAvailableQuantities)));
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException from the loop, including ArgumentNullException, is recorded
                // as a failed result with a system message instead of being rethrown.
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
        }

        /// <summary>
        /// The lists are exposed as read-only wrappers before they are filled, so later additions
        /// show through them; with no matching availability the entry keeps PreOrderable false and
        /// all three lists empty.
        /// </summary>
        protected virtual Entity PopulateStockInformation(
          CommerceInventoryProduct inventoryProduct,
          ServiceProviderRequest request,
          ServiceProviderResult result,
          IEnumerable<ListingAvailableQuantity> availabilities)
        {
            Assert.ArgumentNotNull(inventoryProduct, "inventoryProduct");
            Assert.ArgumentNotNullOrEmpty(inventoryProduct.ProductId, "inventoryProduct.ProductId");
            Assert.ArgumentNotNull(request, "request");
            Assert.ArgumentNotNull(availabilities, "availabilities");

            IndexStockInformation stockInformation = this.EntityFactory.Create<IndexStockInformation>("IndexStockInformation");
            stockInformation.Product = inventoryProduct;

            var inStockLocations = new List<string>();
            var orderableLocations = new List<string>();
            var outOfStockLocations = new List<string>();

            stockInformation.PreOrderable = false;
            stockInformation.InStockLocations = inStockLocations.AsReadOnly();
            stockInformation.OrderableLocations = orderableLocations.AsReadOnly();
            stockInformation.OutOfStockLocations = outOfStockLocations.AsReadOnly();

            // Compares the listing ID's invariant text with the product ID or the variant ID,
            // ignoring case; ListingId 42 matches variant ID "42" even when the product ID
            // differs. The first match wins.
            var availability = availabilities.FirstOrDefault(a =>
                                                  a.ListingId.ToString(CultureInfo.InvariantCulture).Equals(inventoryProduct.ProductId, StringComparison.OrdinalIgnoreCase) ||
                                                  a.ListingId.ToString(CultureInfo.InvariantCulture).Equals(inventoryProduct.VariantId, StringComparison.OrdinalIgnoreCase));

            if (availability == null)
            {
                return stockInformation;
            }

            var locations = this.GetLocationsForProduct(inventoryProduct);

            foreach (string location in locations)
            {
                // These checks use only the availability and not the location, so every location
                // lands in the same lists.
                var isPreOrderable = this.IsPreOrderable(availability);
                var isBackOrderable = this.IsBackOrderable(availability);
                var isInStock = this.IsInStock(availability);

                // Once any location reports pre-orderable, the flag stays true.
                stockInformation.PreOrderable = stockInformation.PreOrderable ? true : isPreOrderable;

                if (isInStock)
                {
                    inStockLocations.Add(location);
                }

                // A location can be both out of stock and orderable when it is back-orderable or
                // pre-orderable.
                if (isInStock || isBackOrderable || isPreOrderable)
                {
                    orderableLocations.Add(location);
                }

                if (!isInStock)
                {
                    outOfStockLocations.Add(location);
                }
            }

            return stockInformation;
        }

        protected virtual IEnumerable<string> GetLocationsForProduct(CommerceInventoryProduct product)
        {
            // With this single location, a matched product appears at most once in each list.
            return new List<string> { "Default" };
        }

        protected virtual bool IsPreOrderable(ListingAvailableQuantity productAvailableQuantity)
        {
            // This and IsBackOrderable both return false, so orderable locations equal in-stock
            // ones unless a subclass overrides them.
            return false;
        }

        protected virtual bool IsBackOrderable(ListingAvailableQuantity productAvailableQuantity)
        {
            return false;
        }

        protected virtual bool IsInStock(ListingAvailableQuantity productAvailableQuantity)
        {
            var inStock = false;
            if (productAvailableQuantity != null)
            {
                // A quantity of 1 counts as in stock; zero, a negative quantity or a null
                // availability count as out of stock.
                inStock = productAvailableQuantity.AvailableQuantity > 0;
            }

            return inStock;
        }

        protected virtual List<long> GetListingIdsFromGroup(IGrouping<string, CommerceInventoryProduct> group)
        {
            var rows = new List<long>();
            foreach (CommerceInventoryProduct product in group)
            {
                long listingId;
                // Prefers a non-empty variant ID over the product ID, parsed with invariant number
                // rules so "1,234" becomes 1234; IDs that fail to parse are skipped silently.
                if (!string.IsNullOrEmpty(product.VariantId) ? long.TryParse(product.VariantId, NumberStyles.Number, CultureInfo.InvariantCulture, out listingId) : long.TryParse(product.ProductId, NumberStyles.Number, CultureInfo.InvariantCulture, out listingId))
                {
                    rows.Add(listingId);
                }
            }

            return rows;
        }
    }
}
