/*
 * Receives order status changes reported by an external commerce system and forwards them to the
 * order provider resolved from configuration. PerCall instancing builds a new OrderService for
 * each call, so the provider lookup in the constructor runs once per request. The operation packs
 * its three strings into one request and hands it on without checking them.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Web.Services;
using Sitecore.Commerce.Services.Orders;
using Sitecore.Configuration;

namespace Sitecore.Commerce.Remote.Orders
{
    /// <summary>
    ///     Provides services for handling events triggered by external commerce system.
    /// </summary>
    [ServiceContract]
    public interface IOrderService
    {
        [OperationContract]
        void OrderStatusChanged(string orderId, string customerId, string orderStatus);
    }
    
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class OrderService : IOrderService
    {
        private readonly OrderServiceProvider _orderServiceProvider;

        public OrderService()
        {
            // The object configured under this key must be an OrderServiceProvider, or the cast
            // throws InvalidCastException and the call fails.
            this._orderServiceProvider = (OrderServiceProvider)Factory.CreateObject("orderServiceProvider", true);
        }

        [WebMethod(EnableSession = false)]
        public void OrderStatusChanged(string orderId, string customerId, string orderStatus)
        {
            var orderStatusChangedRequest = new OrderStatusChangedRequest(orderId, customerId, orderStatus);
                        
            _orderServiceProvider.OrderStatusChanged(orderStatusChangedRequest);
        }
    }
}
