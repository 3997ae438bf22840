/*
 * Converts a Dynamics Retail SalesOrder into a Commerce Connect CommerceOrderHeader.
 * GetTranslateDestination creates the empty header through the entity factory under the
 * "OrderHeader" key, and Translate then fills it in. Translate runs the base translation first,
 * copies the customer and shop from the request, and maps the remaining fields from the sales
 * order. The currency is not read from the order; it always comes from the class's
 * DefaultCurrency.
 */
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.OrderService;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Services.Orders;
using System;
using System.Globalization;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
    public class TranslateOrderToOrderHeaderEntity : TranslateDynamicsToEntity<TranslateOrderToOrderHeaderEntityRequest, TranslateOrderToOrderHeaderEntityResult, CommerceOrderHeader>
    {
        public TranslateOrderToOrderHeaderEntity(IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        protected override void Translate(TranslateOrderToOrderHeaderEntityRequest request, object source, CommerceOrderHeader destination)
        {
            base.Translate(request, source, destination);

            // The cast throws InvalidCastException for any other source type, so callers must pass
            // a SalesOrder.
            SalesOrder salesOrder = (SalesOrder)source;

            this.TranslateCommerceConnectProperties(request, destination);

            // An order with no line items is flagged empty: an Items array of length 0 gives
            // IsEmpty true.
            destination.IsEmpty = salesOrder.Items.Length == 0;
            // Converting with the invariant culture makes the result independent of the current
            // thread's culture.
            destination.LastModified = Convert.ToDateTime(salesOrder.OrderPlacedDate, CultureInfo.InvariantCulture);
            destination.SoldToAddressId = salesOrder.SalesId;
            destination.OrderID = salesOrder.ConfirmationId;
            destination.ExternalId = salesOrder.Id;
            destination.Status = salesOrder.Status;
            destination.CurrencyCode = this.DefaultCurrency;
        }

        protected override CommerceOrderHeader GetTranslateDestination(TranslateOrderToOrderHeaderEntityRequest request)
        {
            return EntityFactory.Create<CommerceOrderHeader>("OrderHeader");
        }

        /// <summary>
        /// Translates the Sitecore Commerce Connect specific properties
        /// </summary>
        /// <remarks>
        /// The parameters and procedural logic should not be modified unless they entirely match the client's use case and requirements.
        /// </remarks>
        protected virtual void TranslateCommerceConnectProperties(TranslateOrderToOrderHeaderEntityRequest request, OrderHeader orderHeader)
        {
            orderHeader.CustomerId = request.CustomerId;
            orderHeader.ShopName = request.ShopName;
        }
    }
}
