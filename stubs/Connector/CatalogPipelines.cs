// Stand-in for the catalog-server connector's catalog pipelines: the arguments of the custom-catalog status and
// rebuild and of reverting a custom catalog's property overrides.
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
}
