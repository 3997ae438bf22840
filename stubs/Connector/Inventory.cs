// Stand-in for the catalog-server connector's inventory: its service provider (each call runs its named pipeline),
// requests and results, the inventory models, the property value converter, and running connector pipelines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines;
using Sitecore.Commerce.Connect.CommerceServer.Pipelines;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Inventory;
using StockStatus = CommerceServer.Core.Catalog.StockStatus;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Commerce.Services.Inventory;
using Sitecore.Pipelines;

namespace Sitecore.Commerce.Connect.CommerceServer.Pipelines
{
    public class CommerceRequest : ServiceProviderRequest
    {
    }

    public class CommerceResult : ServiceProviderResult
    {
    }

    public static class PipelineUtility
    {
        /// <summary>
        /// Runs the named pipeline with the request and a new result, and returns the result.
        /// </summary>
        public static TResult RunCommerceConnectPipeline<TRequest, TResult>(string pipelineName, TRequest request)
            where TRequest : ServiceProviderRequest
            where TResult : ServiceProviderResult, new()
        {
            var result = new TResult();
            CorePipeline.Run(pipelineName, new ServicePipelineArgs(request, result));
            return result;
        }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Inventory
{
    /// <summary>
    /// Inventory catalogs (stock locations) and their SKUs on the catalog server; each call runs the pipeline
    /// commerce.inventory.&lt;method name, first letter lower case&gt;.
    /// </summary>
    public class CommerceInventoryServiceProvider : ServiceProvider
    {
        public virtual CommerceResult CreateStockLocation(CreateStockLocationRequest request)
        {
            return this.RunPipeline<CreateStockLocationRequest, CommerceResult>("commerce.inventory.createStockLocation", request);
        }

        public virtual CommerceResult UpdateStockLocation(UpdateStockLocationRequest request)
        {
            return this.RunPipeline<UpdateStockLocationRequest, CommerceResult>("commerce.inventory.updateStockLocation", request);
        }

        public virtual CommerceResult DeleteStockLocation(DeleteStockLocationRequest request)
        {
            return this.RunPipeline<DeleteStockLocationRequest, CommerceResult>("commerce.inventory.deleteStockLocation", request);
        }

        public virtual CommerceResult AssociateLocation(AssociateLocationRequest request)
        {
            return this.RunPipeline<AssociateLocationRequest, CommerceResult>("commerce.inventory.associateLocation", request);
        }

        public virtual CommerceResult DisassociateLocation(DisassociateLocationRequest request)
        {
            return this.RunPipeline<DisassociateLocationRequest, CommerceResult>("commerce.inventory.disassociateLocation", request);
        }

        public virtual GetAssociatedStockLocationResult GetAssociatedStockLocation(GetAssociatedStockLocationRequest request)
        {
            return this.RunPipeline<GetAssociatedStockLocationRequest, GetAssociatedStockLocationResult>("commerce.inventory.getAssociatedStockLocation", request);
        }

        /// <summary>
        /// One entry per requested product; a blank ProductId where the catalog server has no SKU.
        /// </summary>
        public virtual GetStockInformationResult GetStockInformation(GetStockInformationRequest request)
        {
            return this.RunPipeline<GetStockInformationRequest, GetStockInformationResult>("commerce.inventory.getSkuStockInformation", request);
        }

        public virtual CreateStockInformationResult CreateStockInformation(CreateStockInformationRequest request)
        {
            return this.RunPipeline<CreateStockInformationRequest, CreateStockInformationResult>("commerce.inventory.createStockInformation", request);
        }

        public virtual UpdateStockInformationResult UpdateStockInformation(UpdateStockInformationRequest request)
        {
            return this.RunPipeline<UpdateStockInformationRequest, UpdateStockInformationResult>("commerce.inventory.updateStockInformation", request);
        }
    }

    /// <summary>
    /// Turns a SKU property's text into the value the catalog server keeps for it.
    /// </summary>
    public interface IToCommercePropertyValue
    {
        object Convert(string propertyName, string value);
    }

    /// <summary>
    /// Converts by the type of the SKU template's field of that name: Checkbox to bool, Integer to int, Number to
    /// double, datetime (yyyyMMddTHHmmss) to DateTime, anything else stays text.
    /// </summary>
    public class ToCommercePropertyValue : IToCommercePropertyValue
    {
        public object Convert(string propertyName, string value)
        {
            var template = Sitecore.Data.Database.GetDatabase("master").GetTemplate(InventoryStore.SkuTemplateId);
            var type = template?.Fields.FirstOrDefault(f => string.Equals(f.Name, propertyName, StringComparison.OrdinalIgnoreCase))?.Type;
            return InventoryStore.Convert(type, value);
        }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Inventory.Models
{
    /// <summary>
    /// Properties by name; a name that is not there reads as null.
    /// </summary>
    public class CommercePropertyCollection : Dictionary<string, object>
    {
        public CommercePropertyCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public new object this[string key]
        {
            get
            {
                object value;
                return this.TryGetValue(key, out value) ? value : null;
            }

            set
            {
                base[key] = value;
            }
        }
    }

    public class CommerceInventoryProduct : InventoryProduct
    {
        public string CatalogName { get; set; }

        public string VariantId { get; set; }
    }

    /// <summary>
    /// An inventory catalog: its properties by name; the named members read and write them.
    /// </summary>
    public class CommerceStockLocation
    {
        public PropertyItemCollection Properties { get; } = new PropertyItemCollection();

        public string InventoryCatalogName
        {
            get { return this.Properties["InventoryCatalogName"] as string; }
            set { this.Properties["InventoryCatalogName"] = value; }
        }

        public string InventoryCatalogDescription
        {
            get { return this.Properties["InventoryCatalogDescription"] as string; }
            set { this.Properties["InventoryCatalogDescription"] = value; }
        }

        public DateTime? DateCreated
        {
            get { return this.Properties["DateCreated"] as DateTime?; }
            set { this.Properties["DateCreated"] = value; }
        }

        public List<string> AssociatedProductCatalogs { get; } = new List<string>();
    }

    /// <summary>
    /// Property items by key; the string indexer reads null for a missing key and replaces or adds on write.
    /// </summary>
    public class PropertyItemCollection : List<PropertyItem>
    {
        public object this[string key]
        {
            get { return this.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase))?.Value; }

            set
            {
                this.RemoveAll(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
                this.Add(key, value);
            }
        }

        public void Add(string key, object value)
        {
            this.Add(new PropertyItem { Key = key, Value = value });
        }
    }

    /// <summary>
    /// The stock of a product or variant in an inventory catalog; every SKU property is in Properties.
    /// </summary>
    public class CommerceStockInformation : StockInformation
    {
        public string ProductId { get; set; }

        public string VariantId { get; set; }

        public string ProductCatalogName { get; set; }

        public string InventoryCatalogName { get; set; }

        public StockStatus InventoryStatus { get; set; }

        public CommercePropertyCollection Properties { get; } = new CommercePropertyCollection();

        public double OnHandQuantity { get; set; }

        public double ExcessOnHandQuantity { get; set; }

        public double ReorderPoint { get; set; }

        public double TargetQuantity { get; set; }

        public double StockOutThreshold { get; set; }

        public DateTime? LastRestocked { get; set; }

        public DateTime? LastModified { get; set; }

        public string UnitOfMeasure { get; set; }

        public string Memo { get; set; }
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines
{
    public class CreateStockLocationRequest : CommerceRequest
    {
        public CreateStockLocationRequest(CommerceStockLocation location)
        {
            this.Location = location;
        }

        public CommerceStockLocation Location { get; private set; }
    }

    public class UpdateStockLocationRequest : CommerceRequest
    {
        public UpdateStockLocationRequest(CommerceStockLocation location)
        {
            this.Location = location;
        }

        public CommerceStockLocation Location { get; private set; }
    }

    public class DeleteStockLocationRequest : CommerceRequest
    {
        public string Location { get; set; }
    }

    public class AssociateLocationRequest : CommerceRequest
    {
        public AssociateLocationRequest(string productCatalogName, string inventoryCatalogName)
        {
            this.ProductCatalogName = productCatalogName;
            this.InventoryCatalogName = inventoryCatalogName;
        }

        public string ProductCatalogName { get; private set; }

        public string InventoryCatalogName { get; private set; }
    }

    public class DisassociateLocationRequest : AssociateLocationRequest
    {
        public DisassociateLocationRequest(string productCatalogName, string inventoryCatalogName) : base(productCatalogName, inventoryCatalogName)
        {
        }
    }

    public class GetAssociatedStockLocationRequest : CommerceRequest
    {
        public GetAssociatedStockLocationRequest(string productCatalogName)
        {
            this.ProductCatalogName = productCatalogName;
        }

        public string ProductCatalogName { get; private set; }
    }

    public class GetAssociatedStockLocationResult : CommerceResult
    {
        public CommerceStockLocation Location { get; set; }
    }

    public class GetStockLocationRequest : CommerceRequest
    {
        public string Location { get; set; }
    }

    public class GetStockLocationResult : CommerceResult
    {
        public CommerceStockLocation Location { get; set; }
    }

    public class SearchStockLocationsRequest : CommerceRequest
    {
    }

    public class SearchStockLocationsResult : CommerceResult
    {
        public List<CommerceStockLocation> Locations { get; } = new List<CommerceStockLocation>();

        public int? TotalRecords { get; set; }
    }

    public class GetUnassociatedProductCatalogsRequest : CommerceRequest
    {
    }

    public class GetUnassociatedProductCatalogsResult : CommerceResult
    {
        public List<string> ProductCatalogs { get; } = new List<string>();
    }
}
