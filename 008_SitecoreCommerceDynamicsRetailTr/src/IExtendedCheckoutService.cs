/*
 * Declares the WCF checkout contract, where OperationContract exposes each method as a service
 * operation whose arguments and result travel as serialized messages. Seven of the nine operations
 * take both a cart id and a customer id. The others are GetDeliveryOptionsInfoExtended, which
 * takes no arguments, and GetDeliveryPreferencesExtended, which takes only a cart id.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using System.Collections.Generic;
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedCheckoutService
    {
        [OperationContract]
        ShoppingCartResponse UpdateOrderShippingAddress(string cartId, string customerId, Address shippingAddress, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse UpdateOrderShippingMethod(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ExtendedDeliveryOptionsResponse GetDeliveryOptionsInfoExtended();

        [OperationContract]
        DeliveryPreferenceResponse GetDeliveryPreferencesExtended(string cartId);

        /// <summary>
        /// The order-level form takes one ship-to Address, while the line-level form below takes a
        /// collection of SelectedLineShippingInfo; both return the same
        /// ExtendedDeliveryOptionsResponse type.
        /// </summary>
        [OperationContract]
        ExtendedDeliveryOptionsResponse GetOrderDeliveryOptionsForShippingExtended(string cartId, string customerId, Address shipToAddress);

        [OperationContract]
        ExtendedDeliveryOptionsResponse GetLineDeliveryOptionsForShippingExtended(string cartId, string customerId, IEnumerable<SelectedLineShippingInfo> selectedLineShippingInfo);

        [OperationContract]
        ShoppingCartResponse SetOrderDeliveryOptionExtended(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Line-level counterpart of SetOrderDeliveryOptionExtended, taking a collection of
        /// SelectedLineDeliveryOption values instead of a single SelectedDeliveryOption.
        /// </summary>
        [OperationContract]
        ShoppingCartResponse SetLineDeliveryOptionsExtended(string cartId, string customerId, IEnumerable<SelectedLineDeliveryOption> selectedLineDeliveryOptions, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ExtendedCreateSalesOrderResponse CreateOrderExtended(string cartId, string customerId, IEnumerable<TenderDataLine> tenderDataLine, string emailAddress);

    }
}
