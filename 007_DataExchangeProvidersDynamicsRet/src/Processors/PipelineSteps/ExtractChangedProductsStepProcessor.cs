/*
 * Turns products reported as deleted during catalog publishing into delete actions in the catalog
 * being extracted. For each deleted listing of the given catalog, an existing child product gets
 * Action "Delete"; otherwise a placeholder product carrying only the ID is added with that action.
 * The listings come from the DeletedProducts list of DynamicsPipelineContext, which
 * AxCatalogPublisher fills.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using DataExchange.Commerce.Extensions;
using DataExchange.Commerce.Models;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.DynamicsRetail.Common.Processors.PipelineSteps;
using DataExchange.Providers.DynamicsRetail.Plugins.Contexts;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
using Sitecore.DataExchange.Contexts;

namespace DataExchange.Providers.DynamicsRetail.Processors.PipelineSteps
{
    public class ExtractChangedProductsStepProcessor : BaseExtractChangedProductsStepProcessor
    {
        protected override void ProcessDeletedProducts(PipelineContext pipelineContext, long catalogId)
        {
            // First throws when the channel has no catalog whose Id equals catalogId as an
            // invariant string.
            var catalog = pipelineContext.CommercePipelineContext().Channel.Catalogs.First(p => p.Id == catalogId.ToString(CultureInfo.InvariantCulture));

            // The cast requires the context plugin to be a DynamicsPipelineContext, which
            // DynamicsPipelineProcessor adds; any other type throws InvalidCastException.
            foreach (var listingIdentity in ((DynamicsPipelineContext)pipelineContext.DynamicsPipelineContext()).DeletedProducts)
            {
                var id = listingIdentity.ProductId.ToString(CultureInfo.InvariantCulture);
                // Listings for other catalogs are skipped, so the whole list is scanned on each
                // call, once per catalog.
                if (listingIdentity.CatalogId == catalogId)
                {
                    // Matching compares strings, so a listing with ProductId 42 matches a child
                    // product whose ProductId is "42".
                    var product = catalog.ChildProducts.FirstOrDefault(p => p.ProductId == id);
                    if (product != null)
                    {
                        product.Action = "Delete";
                    }
                    else
                    {
                        // Placeholder with Id equal to ProductId, empty strings, new Money values
                        // and the empty-GUID text as ExternalId.
                        catalog.ChildProducts.Add(new CommerceProduct
                        {
                            ProductId = id,
                            Id = id,
                            Action = "Delete",
                            Images = string.Empty,
                            Definition = string.Empty,
                            ListPrice = new Money(),
                            AdjustedPrice = new Money(),
                            ExternalId = Guid.Empty.ToString()
                        });
                    }
                }
            }
        }
    }
}
