/*
 * Binds the generic Dynamics-to-entity base to the order request and result types and to
 * CommerceOrder, so the processor runs that base with these type arguments.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Payments;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Commerce.Services.Orders;
using Sitecore.Commerce.Services;
using Sitecore.Diagnostics;
using Sitecore.Commerce.Pipelines;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    public partial class TranslateOrderToEntity : TranslateDynamicsToEntity<TranslateOrderToEntityRequest, TranslateOrderToEntityResult, CommerceOrder>
    {
        /// <summary>
        /// The entity factory is passed unchanged to the base constructor, and nothing else runs
        /// here.
        /// </summary>
        public TranslateOrderToEntity(IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }
    }
}
