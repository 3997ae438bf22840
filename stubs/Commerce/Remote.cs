// Stand-in for the commerce framework's inventory, order and product-synchronisation providers and requests that
// the inbound services hand their calls to; each provider method runs its named pipeline.
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Inventory;

namespace Sitecore.Commerce.Entities.Inventory
{
    [DataContract]
    public class InventoryProduct : Entity
    {
        [DataMember]
        public string ProductId { get; set; }
    }
}

namespace Sitecore.Commerce.Services.Inventory
{
    public class ProductsAreBackInStockRequest : ServiceProviderRequest
    {
        public ProductsAreBackInStockRequest(string shopName, IEnumerable<InventoryProduct> products)
        {
            this.ShopName = shopName;
            this.Products = products;
        }

        public IEnumerable<InventoryProduct> Products { get; private set; }
    }

    public class ProductsAreBackInStockResult : ServiceProviderResult
    {
    }

    public class InventoryServiceProvider : ServiceProvider
    {
        public virtual ProductsAreBackInStockResult ProductsAreBackInStock(ProductsAreBackInStockRequest request)
        {
            return this.RunPipeline<ProductsAreBackInStockRequest, ProductsAreBackInStockResult>("commerce.inventory.productsAreBackInStock", request);
        }
    }
}

namespace Sitecore.Commerce.Services.Orders
{
    public class OrderStatusChangedRequest : ServiceProviderRequest
    {
        public OrderStatusChangedRequest(string orderId, string customerId, string orderStatus)
        {
            this.OrderId = orderId;
            this.CustomerId = customerId;
            this.OrderStatus = orderStatus;
        }

        public string OrderId { get; private set; }

        public string CustomerId { get; private set; }

        public string OrderStatus { get; private set; }
    }

    public class OrderStatusChangedResult : ServiceProviderResult
    {
    }

    public partial class OrderServiceProvider : ServiceProvider
    {
        public virtual OrderStatusChangedResult OrderStatusChanged(OrderStatusChangedRequest request)
        {
            return this.RunPipeline<OrderStatusChangedRequest, OrderStatusChangedResult>("commerce.orders.orderStatusChanged", request);
        }
    }
}

namespace Sitecore.Commerce.Services.Products
{
    public class SynchronizeProductRequest : ServiceProviderRequest
    {
        public SynchronizeProductRequest(string productId)
        {
            this.ProductId = productId;
        }

        public string ProductId { get; private set; }
    }

    public class SynchronizeProductsRequest : ServiceProviderRequest
    {
    }

    public class SynchronizeProductListRequest : ServiceProviderRequest
    {
        public SynchronizeProductListRequest(IList<string> productIds)
        {
            this.ProductIds = productIds;
        }

        public IList<string> ProductIds { get; private set; }
    }

    public class SynchronizeArtifactsRequest : ServiceProviderRequest
    {
    }

    public class GetExternalCommerceSystemProductListRequest : ServiceProviderRequest
    {
    }

    public class SynchronizationResult : ServiceProviderResult
    {
    }

    public class ProductSynchronizationProvider : ServiceProvider
    {
        public virtual SynchronizationResult SynchronizeProduct(SynchronizeProductRequest request)
        {
            return this.RunPipeline<SynchronizeProductRequest, SynchronizationResult>("commerce.synchronizeProducts.synchronizeProduct", request);
        }

        public virtual SynchronizationResult SynchronizeProducts(SynchronizeProductsRequest request)
        {
            return this.RunPipeline<SynchronizeProductsRequest, SynchronizationResult>("commerce.synchronizeProducts.synchronizeProducts", request);
        }

        public virtual SynchronizationResult SynchronizeProductList(SynchronizeProductListRequest request)
        {
            return this.RunPipeline<SynchronizeProductListRequest, SynchronizationResult>("commerce.synchronizeProducts.synchronizeProductList", request);
        }

        public virtual SynchronizationResult SynchronizeArtifacts(SynchronizeArtifactsRequest request)
        {
            return this.RunPipeline<SynchronizeArtifactsRequest, SynchronizationResult>("commerce.synchronizeProducts.synchronizeArtifacts", request);
        }
    }
}
