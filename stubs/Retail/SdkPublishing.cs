// Stand-in for the retail e-commerce SDK's publishing (Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing): hands a
// channel's information, and the products changed or deleted since the channel's sync anchor, to publisher callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Dynamics.Commerce.Runtime;
using Microsoft.Dynamics.Commerce.Runtime.Client;
using Microsoft.Dynamics.Commerce.Runtime.Data;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing
{
    public interface IChannelPublisher
    {
        void OnChannelInformationAvailable(PublishingParameters parameters, bool isPublishingRequested);

        void OnValidateProductAttributes(IEnumerable<AttributeProduct> attributes);
    }

    public interface ICatalogPublisher
    {
        void OnCatalogReadCompleted(long catalogId, Publisher publisher);

        void OnChangedProductsFound(ChangedProductsSearchResult productResults, int pageNumberInCatalog, long catalogId);

        void OnDeleteIndividualProductsRequested(IList<ListingIdentity> ids);

        void OnDeleteProductsByCatalogIdRequested(Dictionary<string, List<long>> catalogs);

        void OnDeleteProductsByLanguageIdRequested(Dictionary<string, List<string>> languageIds);
    }

    /// <summary>The channel's default culture, its categories and, per category, the attributes its products carry.</summary>
    public class PublishingParameters
    {
        public string ChannelDefaultCulture { get; set; }

        public IEnumerable<Category> Categories { get; set; }

        public Dictionary<long, ReadOnlyCollection<AttributeProduct>> CategoriesAttributes { get; set; }
    }

    public class ListingIdentity
    {
        public long CatalogId { get; set; }

        public long ProductId { get; set; }
    }

    /// <summary>One page of changed products.</summary>
    public class ChangedProductsSearchResult
    {
        public ChangedProductsSearchResult(IEnumerable<Product> results)
        {
            this.Results = new ReadOnlyCollection<Product>(results.ToList());
        }

        public ReadOnlyCollection<Product> Results { get; }
    }

    /// <summary>Page sizes of the changed products and of the deleted listings; the other settings have nothing to tune here.</summary>
    public class PublishingConfiguration
    {
        public PublishingConfiguration(int productPageSize, int deletionPageSize, bool logTimings, int progressInterval, bool deleteByLanguage, bool validateAttributes)
        {
            this.ProductPageSize = productPageSize;
            this.DeletionPageSize = deletionPageSize;
        }

        internal int ProductPageSize { get; }

        internal int DeletionPageSize { get; }
    }

    /// <summary>Publishes the runtime's channel to the given callbacks.</summary>
    public class Publisher
    {
        private const string KeySyncAnchor = "SyncAnchor";

        private readonly CommerceRuntime runtime;

        private readonly PublishingConfiguration configuration;

        public Publisher(CommerceRuntime runtime, PublishingConfiguration configuration)
        {
            this.runtime = runtime;
            this.configuration = configuration;
        }

        /// <summary>Hands on the channel's information (publishing is requested while it is in progress) and its product attributes.</summary>
        public void PublishChannel(IChannelPublisher channelPublisher)
        {
            var channel = this.runtime.Channel;
            var attributes = ProductManager.Create(this.runtime).GetChannelProductAttributes(new QueryResultSettings());
            var parameters = new PublishingParameters
            {
                ChannelDefaultCulture = channel.Configuration.DefaultLanguageId,
                Categories = channel.Categories,
                CategoriesAttributes = channel.Categories.ToDictionary(c => c.RecordId, c => attributes)
            };
            channelPublisher.OnChannelInformationAvailable(parameters, channel.PublishStatus == OnlineChannelPublishStatusType.InProgress);
            channelPublisher.OnValidateProductAttributes(attributes);
        }

        /// <summary>
        /// Hands on, per catalog of the channel and in pages, the products changed after the channel's sync anchor,
        /// then the listings deleted after it, then reports each catalog read; moves the anchor to the time of reading.
        /// </summary>
        /// <returns>Whether anything changed.</returns>
        public bool PublishCatalog(ICatalogPublisher catalogPublisher)
        {
            var channel = this.runtime.Channel;
            var readAt = DateTimeOffset.UtcNow;
            var since = ProductChangeTrackingAnchorSet.FromToken(channel.ChannelProperties.FirstOrDefault(p => p.Name == KeySyncAnchor)?.Value).Anchor;
            var changes = 0;
            foreach (var catalog in channel.Catalogs)
            {
                var products = this.runtime.Seed.Products.Where(p => p.CatalogId == catalog.RecordId && p.ChangeTrackingInformation.ModifiedDateTime > since).ToList();
                for (var page = 0; page * this.configuration.ProductPageSize < products.Count; page++)
                {
                    catalogPublisher.OnChangedProductsFound(new ChangedProductsSearchResult(products.Skip(page * this.configuration.ProductPageSize).Take(this.configuration.ProductPageSize)), page + 1, catalog.RecordId);
                }

                changes += products.Count;
            }

            var deleted = channel.DeletedListings.Where(d => d.DeletedOn > since).Select(d => new ListingIdentity { CatalogId = d.CatalogId, ProductId = d.ProductId }).ToList();
            for (var page = 0; page * this.configuration.DeletionPageSize < deleted.Count; page++)
            {
                catalogPublisher.OnDeleteIndividualProductsRequested(deleted.Skip(page * this.configuration.DeletionPageSize).Take(this.configuration.DeletionPageSize).ToList());
            }

            foreach (var catalog in channel.Catalogs)
            {
                catalogPublisher.OnCatalogReadCompleted(catalog.RecordId, this);
            }

            var anchor = new ChannelProperty { Name = KeySyncAnchor, Value = new string(ProductChangeTrackingAnchorSet.GetSynchronizationTokenFromAnchorSet(new ProductChangeTrackingAnchorSet { Anchor = readAt }, 0)) };
            ChannelManager.Create(this.runtime).UpdateChannelProperties(new[] { anchor });
            return changes + deleted.Count > 0;
        }
    }
}
