/*
 * Exposes product synchronization operations that an external commerce system can call: one
 * product by external id, a given list of ids, all products, or artifacts. Each call gets a new
 * ProductService, whose constructor resolves the synchronization provider from configuration under
 * a fixed key. Every operation then builds the matching request object from its arguments and
 * passes it to that provider in a single call. The public methods are virtual, so a subclass can
 * change how any request is built or sent.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Services;
using Sitecore.Commerce.Services.Products;
using Sitecore.Configuration;

namespace Sitecore.Commerce.Remote
{
    /// <summary>
    ///     Provides services for synchronization products.
    /// </summary>
    [ServiceContract]
    public interface IProductService
    {
        [OperationContract]
        void SynchronizeProduct(string externalProductId);

        [OperationContract]
        void SynchronizeProducts();

        [OperationContract]
        void SynchronizeProductList(IList<string> externalProductIds);

        [OperationContract]
        void SynchronizeArtifacts();
    }
    
    /// <summary>
    ///     Product synchronization service.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class ProductService : IProductService
    {
        #region Constants

        /// <summary>
        /// The key the factory resolves in the constructor; it must name an object of type
        /// ProductSynchronizationProvider, or construction fails on the cast.
        /// </summary>
        private const string ProductsProviderKey = "productSynchronizationProvider";

        #endregion
        
        #region Private fields

        private readonly ProductSynchronizationProvider productSynchronizationProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductService"/> class.
        /// </summary>
        public ProductService()
        {
            // With PerCall instancing this lookup runs for every incoming request, not once per
            // application.
            productSynchronizationProvider = (ProductSynchronizationProvider)Factory.CreateObject(ProductsProviderKey, true);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Synchronizes the product.
        /// </summary>
        /// <param name="externalProductId">
        /// The identifier of Product (provided from external commerce system, not generated in Sitecore).
        /// </param>
        [WebMethod(EnableSession = false)]
        public virtual void SynchronizeProduct(string externalProductId)
        {
            var synchronizationRequest = new SynchronizeProductRequest(externalProductId);

            productSynchronizationProvider.SynchronizeProduct(synchronizationRequest);
        }

        /// <summary>
        /// Synchronizes the products.
        /// </summary>
        [WebMethod(EnableSession = false)]
        public virtual void SynchronizeProducts()
        {
            var getProductsRequest = new GetExternalCommerceSystemProductListRequest();
            var synchronizationRequest = new SynchronizeProductsRequest();

            // Only the parameterless request reaches the provider, so which products get
            // synchronized is decided by the provider, not by the caller.
            this.productSynchronizationProvider.SynchronizeProducts(synchronizationRequest);
        }


        /// <summary>
        /// Synchronizes the product list.
        /// </summary>
        /// <param name="externalProductIds">The external product ids.</param>
        [WebMethod(EnableSession = false)]
        public virtual void SynchronizeProductList(IList<string> externalProductIds)
        {
            // The id list goes into the request as given; this method does no null or empty check
            // of its own.
            var productListRequest = new SynchronizeProductListRequest(externalProductIds);

            productSynchronizationProvider.SynchronizeProductList(productListRequest);
        }

        /// <summary>
        /// Synchronizes the artifacts.
        /// </summary>
        [WebMethod(EnableSession = false)]
        public virtual void SynchronizeArtifacts()
        {

            // Like the all-products case, this request carries nothing from the caller.
            var synchronizationRequest = new SynchronizeArtifactsRequest();
            productSynchronizationProvider.SynchronizeArtifacts(synchronizationRequest);
        }

        #endregion
    }
}
