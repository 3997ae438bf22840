// Stand-in for the commerce framework's inventory members that the catalog-server connector's provider takes and
// gives: property items, stock information and its level of detail, and the stock requests and results.
using System.Collections.Generic;
using Sitecore.Commerce.Entities.Inventory;

namespace Sitecore.Commerce.Entities
{
    public class PropertyItem
    {
        public string Key { get; set; }

        public object Value { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Inventory
{
    public enum StockDetailsLevel
    {
        Status,
        Count,
        All,
    }

    public class StockInformation : Entity
    {
        public InventoryProduct Product { get; set; }

        public StockStatus Status { get; set; }

        public double Count { get; set; }
    }
}

namespace Sitecore.Commerce.Services.Inventory
{
    public class GetStockInformationRequest : ServiceProviderRequest
    {
        public GetStockInformationRequest(string shopName, IEnumerable<InventoryProduct> products, StockDetailsLevel detailsLevel)
        {
            this.ShopName = shopName;
            this.Products = products;
            this.DetailsLevel = detailsLevel;
        }

        public IEnumerable<InventoryProduct> Products { get; private set; }

        public StockDetailsLevel DetailsLevel { get; private set; }
    }

    public class GetStockInformationResult : ServiceProviderResult
    {
        public IEnumerable<StockInformation> StockInformation { get; set; } = new List<StockInformation>();
    }

    public class CreateStockInformationRequest : ServiceProviderRequest
    {
        public CreateStockInformationRequest(string shopName, StockInformation stockInformation)
        {
            this.ShopName = shopName;
            this.StockInformation = stockInformation;
        }

        public StockInformation StockInformation { get; private set; }
    }

    public class CreateStockInformationResult : ServiceProviderResult
    {
    }

    public class UpdateStockInformationRequest : CreateStockInformationRequest
    {
        public UpdateStockInformationRequest(string shopName, StockInformation stockInformation) : base(shopName, stockInformation)
        {
        }
    }

    public class UpdateStockInformationResult : ServiceProviderResult
    {
    }
}
