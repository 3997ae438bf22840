/*
 * Receives catalog publishing callbacks from the Publisher started in
 * DynamicsCrtManager.PublishChannel and records the results in the pipeline context. Changed
 * products are appended per catalog ID to the shared ChangedProducts dictionary. Individual
 * deletions go into DeletedProducts, which ExtractChangedProductsStepProcessor later turns into
 * delete actions. Catalog completion and deletions by catalog or by language are only logged.
 */
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange.Repositories;
using System.Collections.Generic;
using DataExchange.DynamicsRetail.Common.Extensions;
using DataExchange.Providers.DynamicsRetail.Plugins.Contexts;
using System.Diagnostics.CodeAnalysis;

namespace DataExchange.Providers.DynamicsRetail.Publishing
{
    internal class AxCatalogPublisher : ICatalogPublisher
    {
        /// <summary>
        /// Shared with the manager that creates this publisher and with the later pipeline steps
        /// that read what is stored here.
        /// </summary>
        private readonly PipelineContext _pipelineContext;

        public AxCatalogPublisher(PipelineContext pipelineContext)
        {
            _pipelineContext = pipelineContext;
        }

        public void OnCatalogReadCompleted(long catalogId, Publisher publisher)
        {
            // We don't actually need to do anything here
            this._pipelineContext.PipelineBatchContext.Logger.Info("Catalog read completed. Catalog Id = {0}.", catalogId);
        }

        /// <summary>
        /// A null result is ignored. Each page's results are appended under its catalog ID, with
        /// the list created on the first page, so pages of 100 and 40 for catalog 7 leave 140
        /// products under key 7.
        /// </summary>
        public void OnChangedProductsFound(ChangedProductsSearchResult productResults, int pageNumberInCatalog, long catalogId)
        {
            if (productResults == null)
            {
                return;
            }

            var processedProducts = productResults.Results;

            if (!_pipelineContext.DynamicsPipelineContext().ChangedProducts.ContainsKey(catalogId))
            {
                _pipelineContext.DynamicsPipelineContext().ChangedProducts.Add(catalogId, new List<Product>());
            }
            _pipelineContext.DynamicsPipelineContext().ChangedProducts[catalogId].AddRange(processedProducts);

            // Log our progress
            this._pipelineContext.PipelineBatchContext.Logger.Info("Changed Products found. Page Number = {0} : Catalog Id = {1}.", pageNumberInCatalog, catalogId);
        }

        /// <summary>
        /// Each listing is logged and then appended without a duplicate check; the cast requires
        /// the context to be a DynamicsPipelineContext.
        /// </summary>
        public void OnDeleteIndividualProductsRequested(IList<ListingIdentity> ids)
        {
            if (ids.Count == 0)
            {
                return;
            }

            foreach (var id in ids)
            {
                this._pipelineContext.PipelineBatchContext.Logger.Info("Delete Individual Products Requested. Catalog Id {0} : Product Id {1}", id.CatalogId, id.ProductId);
                ((DynamicsPipelineContext)_pipelineContext.DynamicsPipelineContext()).DeletedProducts.Add(id);
            }
        }

        /// <summary>
        /// Nothing is removed or stored here; one log line is written per catalog name.
        /// </summary>
        public void OnDeleteProductsByCatalogIdRequested(Dictionary<string, List<long>> catalogs)
        {
            if (catalogs.Count == 0)
            {
                return;
            }

            foreach (var catalog in catalogs)
            {
                _pipelineContext.PipelineBatchContext.Logger.Info("Delete Products By Catalog Id Requested. Catalog name {0} : Id {1}", catalog.Key, catalog.Value);
            }
        }

        /// <summary>
        /// As with catalogs, language deletions are only logged, one line per language name.
        /// </summary>
        public void OnDeleteProductsByLanguageIdRequested(Dictionary<string, List<string>> languageIds)
        {
            if (languageIds.Count == 0)
            {
                return;
            }

            foreach (var languageId in languageIds)
            {
                _pipelineContext.PipelineBatchContext.Logger.Info("Delete Products By Language Id Requested. Language name {0} : Id {1}", languageId.Key, languageId.Value);
            }
        }
    }
}
