/*
 * Returns available stock for a list of products, reading a local inventory cache first and asking
 * the store availability service only for the rest. Each product's variant id, or its product id
 * when the variant id is empty, is parsed to a numeric listing id. A cache hit is used directly, a
 * miss is queued for one batched service call, and an id that does not parse is reported as a
 * message. Service results are written back to the cache with InventoryCacheTimeout before being
 * returned. Unlike the customer processors, Process does not abort the pipeline or call
 * base.Process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.StoreProductAvailabilityService;
using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Commerce.Services.Inventory;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Inventory
{
    [ExcludeFromCodeCoverage]
    public class GetStockInformation : DynamicsPipelineServiceProcessor<IStoreProductAvailabilityServiceChannel>
    {
        /// <summary>
        /// Passed to InventoryManager.SetToCache as the lifetime of each entry written after a
        /// service call.
        /// </summary>
        public double InventoryCacheTimeout { get; set; }

        public GetStockInformation()
        {
            InventoryCacheTimeout = 1;
        }

        /// <summary>
        /// A null or empty string keeps the default of 1. A string that fails to parse gives 0,
        /// because double.TryParse sets its out value to 0 on failure, so "abc" gives 0 rather than
        /// 1.
        /// </summary>
        public GetStockInformation(string inventoryCacheTimeout)
        {
            double timeout = 1;
            if (!string.IsNullOrEmpty(inventoryCacheTimeout))
            {
                double.TryParse(inventoryCacheTimeout, out timeout);
            }
            InventoryCacheTimeout = timeout;
        }
        public override void Process(ServicePipelineArgs args)
        {
            GetStockInformationRequest request;
            GetStockInformationResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.ArgumentNotNull(request.Products, "request.Products");

                var ids = new List<long>();
                var productListingsWithErrors = new List<string>();
                var stockInformationItems = new List<CommerceStockInformation>();

                // Null entries are skipped. Entries that are not CommerceInventoryProduct make
                // Cast throw an InvalidCastException, which the ArgumentException handler does not
                // catch.
                foreach (CommerceInventoryProduct product in request.Products.Cast<CommerceInventoryProduct>().Where(product => product != null))
                {
                    long listingId;
                    // A non-empty variant id takes precedence. NumberStyles.Number with the
                    // invariant culture accepts thousands separators and surrounding spaces, so
                    // "1,234" parses to 1234.
                    bool success = !string.IsNullOrEmpty(product.VariantId)
                        ? long.TryParse(product.VariantId, NumberStyles.Number, CultureInfo.InvariantCulture, out listingId)
                        : long.TryParse(product.ProductId, NumberStyles.Number, CultureInfo.InvariantCulture, out listingId);

                    if (success)
                    {
                        // The key is the re-formatted number, so "1,234" and "1234" share the
                        // cache entry "1234", matching the keys written from item.ListingId below.
                        var stockItem = InventoryManager.GetFromCache(Convert.ToString(listingId, CultureInfo.InvariantCulture));
                        if (stockItem != null)
                        {
                            stockInformationItems.Add(stockItem);
                        }
                        else
                        {
                            ids.Add(listingId);
                        }
                    }
                    else
                    {
                        // The raw id that failed to parse is kept so the message shows the value
                        // the caller supplied.
                        productListingsWithErrors.Add(!string.IsNullOrEmpty(product.VariantId) ? product.VariantId : product.ProductId);
                    }
                }

                // When every product was found in the cache or failed to parse, no client is
                // opened.
                if (ids.Any())
                {
                    using (var client = GetClient())
                    {
                        // Distinct sends a listing requested more than once only once.
                        var response = client.GetListingAvailableQuantities(ids.Distinct().ToArray());

                        result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                        // An empty or null quantity list leaves Success as HandleResponseErrors
                        // set it, but adds no items.
                        if (result.Success && response.ListingAvailableQuantities != null && response.ListingAvailableQuantities.Any())
                        {
                            foreach (var item in response.ListingAvailableQuantities)
                            {
                                var stockItem = TranslateListingAvailableQuantityToStockInformation(item, result, request.Products);
                                InventoryManager.SetToCache(Convert.ToString(item.ListingId, CultureInfo.InvariantCulture), stockItem, InventoryCacheTimeout);
                                stockInformationItems.Add(stockItem);
                            }
                        }
                    }
                }

                // Success is forced to false only when nothing at all was found, for example when
                // every id failed to parse. Otherwise, cache hits alone leave Success unchanged.
                if (stockInformationItems.Count > 0)
                {
                    result.StockInformation = stockInformationItems;
                }
                else
                {
                    result.Success = false;
                }

                // Messages for unparsable ids are added whether or not other products returned
                // stock.
                foreach (var lineItem in productListingsWithErrors)
                {
                    result.SystemMessages
                          .Add(new SystemMessage { Message = Translate.Text("Product or variant id '{0}' is invalid.", lineItem) });
                }
            }
            catch (ArgumentException exception)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(exception));
            }
        }
    }
}
