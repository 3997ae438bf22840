/*
 * Pipeline context that adds to the base Dynamics context a list of product listings reported for
 * deletion during catalog publishing; the list is created on first read.
 */
using System.Collections.Generic;
using DataExchange.DynamicsRetail.Common.Plugins.Contexts;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Publishing;

namespace DataExchange.Providers.DynamicsRetail.Plugins.Contexts
{
    public class DynamicsPipelineContext : BaseDynamicsPipelineContext
    {
        private List<ListingIdentity> _deletedProducts;

        public List<ListingIdentity> DeletedProducts => _deletedProducts ??
                                                        (_deletedProducts = new List<ListingIdentity>());
    }
}
