// Stand-in for the catalog-server connector's catalog pipelines: the arguments and processors of the custom-catalog
// status and rebuild and of reverting a custom catalog's property overrides, on the catalog server stand-in.
using CommerceServer.Core.Catalog;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Pipelines;

namespace Sitecore.Commerce.Connect.CommerceServer.Catalog.Pipelines
{
    public class CatalogItemParameters
    {
        public ID ItemId { get; set; }

        public Item Item { get; set; }
    }

    public class GetVirtualCatalogRebuildStatusArgs : PipelineArgs
    {
        public CatalogItemParameters InputParameters { get; } = new CatalogItemParameters();

        public RebuildStatusParameters OutputParameters { get; } = new RebuildStatusParameters();

        public class RebuildStatusParameters
        {
            public string RebuildStatus { get; set; }
        }
    }

    public class RebuildVirtualCatalogArgs : PipelineArgs
    {
        public CatalogItemParameters InputParameters { get; } = new CatalogItemParameters();
    }

    public class RevertVirtualCatalogPropertyOverrideArgs : PipelineArgs
    {
        public RevertParameters InputParameters { get; } = new RevertParameters();

        public RevertResult OutputParameters { get; } = new RevertResult();

        public class RevertParameters
        {
            public ID ItemId { get; set; }

            public string[] PropertiesToRevert { get; set; }

            public bool RevertProductFamilyVariants { get; set; }
        }

        public class RevertResult
        {
            public bool Success { get; set; }
        }
    }

    /// <summary>
    /// getCommerceCatalogStatus: the build status of the custom catalog of that item id (none for other items).
    /// </summary>
    public class GetVirtualCatalogRebuildStatus
    {
        public void Process(GetVirtualCatalogRebuildStatusArgs args)
        {
            var catalog = VirtualCatalogOf(args.InputParameters.ItemId);
            args.OutputParameters.RebuildStatus = catalog?.RebuildStatus;
        }

        internal static VirtualCatalog VirtualCatalogOf(ID itemId)
        {
            var item = CatalogStore.Database.GetItem(itemId);
            return item == null ? null : CatalogStore.GetCatalog(item["CatalogName"], item.Language) as VirtualCatalog;
        }
    }

    /// <summary>
    /// RebuildVirtualCatalog: builds the custom catalog from its rules; other items are left alone.
    /// </summary>
    public class RebuildVirtualCatalog
    {
        public void Process(RebuildVirtualCatalogArgs args)
        {
            var catalog = GetVirtualCatalogRebuildStatus.VirtualCatalogOf(args.InputParameters.ItemId);
            if (catalog != null && catalog.Item.ID == args.InputParameters.ItemId)
                catalog.Rebuild();
        }
    }

    /// <summary>
    /// RevertVirtualCatalogPropertyOverride: gives an entry of a custom catalog back its source's property values.
    /// </summary>
    public class RevertVirtualCatalogPropertyOverride
    {
        public void Process(RevertVirtualCatalogPropertyOverrideArgs args)
        {
            var input = args.InputParameters;
            var catalog = GetVirtualCatalogRebuildStatus.VirtualCatalogOf(input.ItemId);
            args.OutputParameters.Success = catalog != null && catalog.RevertOverride(CatalogStore.Database.GetItem(input.ItemId), input.PropertiesToRevert, input.RevertProductFamilyVariants);
        }
    }
}
