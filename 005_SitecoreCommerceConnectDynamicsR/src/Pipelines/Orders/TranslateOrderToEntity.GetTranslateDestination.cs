/*
 * Supplies the empty destination for the order translation: a CommerceOrder created by the entity
 * factory under the "Order" key, which the rest of this partial class then fills in.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.OrderService;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Services.Orders;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    public partial class TranslateOrderToEntity : TranslateDynamicsToEntity<TranslateOrderToEntityRequest, TranslateOrderToEntityResult, CommerceOrder>
    {
        protected override CommerceOrder GetTranslateDestination(TranslateOrderToEntityRequest request)
        {
            return EntityFactory.Create<CommerceOrder>("Order");
        }
    }
}
