// Stand-in for the catalog-server connector's inventory pipeline processors: each does its request's work on the
// catalog server's inventory catalogs and SKUs (the items of CommerceServer.Core.Catalog.InventoryStore).
using System;
using System.Collections.Generic;
using System.Linq;
using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.Commerce.Services.Inventory;
using Sitecore.Data.Items;

namespace Sitecore.Commerce.Connect.CommerceServer.Inventory.Pipelines
{
    /// <summary>
    /// Base of the inventory processors: a failure sets the result's Success to false with its message.
    /// </summary>
    public abstract class InventoryProcessor : PipelineProcessor<ServicePipelineArgs>
    {
        protected static void Fail(ServicePipelineArgs args, string message)
        {
            args.Result.Success = false;
            args.Result.SystemMessages.Add(new SystemMessage { Message = message });
        }

        /// <summary>
        /// The inventory catalog of that name; a failure when there is none.
        /// </summary>
        protected static Item Find(ServicePipelineArgs args, string name)
        {
            var item = InventoryStore.GetInventoryCatalog(name);
            if (item == null)
                Fail(args, "The inventory catalog " + name + " does not exist.");
            return item;
        }
    }

    public class CreateStockLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var location = ((CreateStockLocationRequest)args.Request).Location;
            if (InventoryStore.GetInventoryCatalog(location.InventoryCatalogName) != null)
            {
                Fail(args, "The inventory catalog " + location.InventoryCatalogName + " already exists.");
                return;
            }

            var refusal = InventoryStore.Refusal(InventoryStore.InventoryCatalogTemplateId, location.Properties);
            if (refusal != null)
            {
                Fail(args, refusal);
                return;
            }

            var item = InventoryStore.Root.Add(location.InventoryCatalogName, InventoryStore.Root.Database.GetTemplate(InventoryStore.InventoryCatalogTemplateId));
            InventoryStore.Write(item, location.Properties.Where(p => p.Key != "AssociatedProductCatalogs").ToDictionary(p => p.Key, p => p.Value), "DateCreated", "LastModified");
        }
    }

    public class UpdateStockLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var location = ((UpdateStockLocationRequest)args.Request).Location;
            var item = Find(args, location.InventoryCatalogName);
            if (item == null)
                return;
            var refusal = InventoryStore.Refusal(InventoryStore.InventoryCatalogTemplateId, location.Properties);
            if (refusal != null)
                Fail(args, refusal);
            else
                InventoryStore.Write(item, location.Properties.Where(p => p.Key != "AssociatedProductCatalogs" && p.Key != "DateCreated").ToDictionary(p => p.Key, p => p.Value), "LastModified");
        }
    }

    public class DeleteStockLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            Find(args, ((DeleteStockLocationRequest)args.Request).Location)?.Delete();
        }
    }

    /// <summary>
    /// A product catalog takes its stock from one inventory catalog: associating it moves it there.
    /// </summary>
    public class AssociateLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var request = (AssociateLocationRequest)args.Request;
            var item = Find(args, request.InventoryCatalogName);
            if (item == null)
                return;
            if (CatalogStore.GetCatalogItem(request.ProductCatalogName, item.Language) == null)
            {
                Fail(args, "The catalog " + request.ProductCatalogName + " does not exist.");
                return;
            }

            foreach (var other in InventoryStore.Root.Children.Where(c => c.ID != item.ID))
                InventoryStore.Associate(other, request.ProductCatalogName, false);
            InventoryStore.Associate(item, request.ProductCatalogName, true);
        }
    }

    public class DisassociateLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var request = (DisassociateLocationRequest)args.Request;
            var item = Find(args, request.InventoryCatalogName);
            if (item != null)
                InventoryStore.Associate(item, request.ProductCatalogName, false);
        }
    }

    public class GetAssociatedStockLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var name = ((GetAssociatedStockLocationRequest)args.Request).ProductCatalogName;
            var item = InventoryStore.Root.Children.FirstOrDefault(c => InventoryStore.AssociatedCatalogs(c).Contains(name, StringComparer.OrdinalIgnoreCase));
            ((GetAssociatedStockLocationResult)args.Result).Location = item == null ? null : InventoryStore.Location(item);
        }
    }

    public class GetStockLocation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var item = InventoryStore.GetInventoryCatalog(((GetStockLocationRequest)args.Request).Location);
            ((GetStockLocationResult)args.Result).Location = item == null ? null : InventoryStore.Location(item);
        }
    }

    public class SearchStockLocations : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var result = (SearchStockLocationsResult)args.Result;
            result.Locations.AddRange(InventoryStore.Root.Children.Where(c => c.TemplateID == InventoryStore.InventoryCatalogTemplateId).Select(InventoryStore.Location));
            result.TotalRecords = result.Locations.Count;
        }
    }

    /// <summary>
    /// The (base) product catalogs that no inventory catalog holds; custom catalogs take their stock from theirs.
    /// </summary>
    public class GetUnassociatedProductCatalogs : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var associated = InventoryStore.Root.Children.SelectMany(InventoryStore.AssociatedCatalogs).ToList();
            var catalogs = CatalogStore.Database.GetItem(CommerceConstants.KnownItemIds.CatalogsItem).Children
                .Where(c => CatalogStore.Is(c, CommerceConstants.KnownTemplateIds.CommerceCatalogTemplate) && !associated.Contains(c.Name, StringComparer.OrdinalIgnoreCase));
            ((GetUnassociatedProductCatalogsResult)args.Result).ProductCatalogs.AddRange(catalogs.Select(c => c.Name));
        }
    }

    /// <summary>
    /// One entry per requested product (or variant): its SKU's stock, or an entry with a blank ProductId.
    /// </summary>
    public class GetSkuStockInformation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            ((GetStockInformationResult)args.Result).StockInformation = ((GetStockInformationRequest)args.Request).Products.Cast<CommerceInventoryProduct>()
                .Select(p => InventoryStore.GetSku(p.CatalogName, p.ProductId, p.VariantId)).Select(s => s == null ? new CommerceStockInformation() : InventoryStore.StockInformation(s)).ToList();
        }
    }

    /// <summary>
    /// A new SKU in the stock information's inventory catalog, else in the one its product catalog is associated with.
    /// </summary>
    public class CreateStockInformation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var stock = (CommerceStockInformation)((CreateStockInformationRequest)args.Request).StockInformation;
            var location = string.IsNullOrEmpty(stock.InventoryCatalogName)
                ? InventoryStore.Root.Children.FirstOrDefault(c => InventoryStore.AssociatedCatalogs(c).Contains(stock.ProductCatalogName, StringComparer.OrdinalIgnoreCase))
                : InventoryStore.GetInventoryCatalog(stock.InventoryCatalogName);
            if (location == null)
            {
                Fail(args, "The catalog " + stock.ProductCatalogName + " has no inventory catalog.");
                return;
            }

            if (InventoryStore.GetSku(stock.ProductCatalogName, stock.ProductId, stock.VariantId) != null)
            {
                Fail(args, "The SKU " + stock.ProductId + " " + stock.VariantId + " already exists.");
                return;
            }

            var sku = location.Add((stock.ProductCatalogName + " " + stock.ProductId + " " + stock.VariantId).Trim(), location.Database.GetTemplate(InventoryStore.SkuTemplateId));
            InventoryStore.WriteSku(sku, stock, location.Name);
        }
    }

    /// <summary>
    /// Writes the stock information's status and properties to its SKU.
    /// </summary>
    public class UpdateStockInformation : InventoryProcessor
    {
        public override void Process(ServicePipelineArgs args)
        {
            var stock = (CommerceStockInformation)((UpdateStockInformationRequest)args.Request).StockInformation;
            var sku = InventoryStore.GetSku(stock.ProductCatalogName, stock.ProductId, stock.VariantId);
            if (sku == null)
                Fail(args, "The SKU " + stock.ProductId + " " + stock.VariantId + " does not exist.");
            else
                InventoryStore.WriteSku(sku, stock, sku["InventoryCatalogName"]);
        }
    }
}
