/*
 * Exposes a remote operation through which an external system reports that products are back in
 * stock for a shop. With PerCall instancing, every call gets a new InventoryService, whose
 * constructor resolves the inventory provider from configuration. The operation wraps its two
 * arguments in one request and passes it to that provider.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Services;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Services.Inventory;

namespace Sitecore.Commerce.Remote.Inventory
{
    [ServiceContract]
    public interface IInventoryService
    {
        [OperationContract]
        void ProductsAreBackInStock(string shopName, IEnumerable<InventoryProduct> products);
    }
    
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]    
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class InventoryService : IInventoryService
    {
        private readonly InventoryServiceProvider _inventoryServiceProvider;

        public InventoryService()
        {
            // This configuration lookup runs once per incoming call, and an object that is not an
            // InventoryServiceProvider fails the cast with InvalidCastException.
            this._inventoryServiceProvider = (InventoryServiceProvider)Configuration.Factory.CreateObject("inventoryServiceProvider", true);
        }

        [WebMethod(EnableSession = false)]
        public void ProductsAreBackInStock(string shopName, IEnumerable<InventoryProduct> products)
        {
            var inventoryRequest = new ProductsAreBackInStockRequest(shopName, products);

            _inventoryServiceProvider.ProductsAreBackInStock(inventoryRequest);
        }
    }
}
