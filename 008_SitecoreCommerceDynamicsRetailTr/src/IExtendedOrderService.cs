namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using System.ServiceModel;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
    using DynamicsRetailEntities = Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// Provides service methods to manage transactions (Extended from standard OrderService contract).
    /// </summary>
    [ServiceContract]
    public partial interface IExtendedOrderService
    {
        /// <summary>
        /// Gets the customer sales orders.
        /// </summary>
        /// <param name="accountNumber">The accountNumber.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order collection.</param>
        /// <returns>
        /// Collection of sales order details.
        /// </returns>
        [OperationContract]
        SalesOrderCollectionResponse GetSalesOrdersByCustomerExtended(
            string accountNumber,
            bool includeSalesLines);

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="salesId">The sales header identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrderExtended(string salesId, bool includeSalesLines);

        /// <summary>
        /// Gets a committed sales order.
        /// </summary>
        /// <param name="confirmationId">The confirmation identifier.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrderByConfirmationIdExtended(string confirmationId, bool includeSalesLines);

        /// <summary>
        /// Gets a pending sales order.
        /// </summary>
        /// <param name="transactionId">The transactionId.</param>
        /// <param name="includeSalesLines">Whether to include sales lines in the returned sales order.</param>
        /// <returns>
        /// Sales order details.
        /// </returns>
        [OperationContract]
        SalesOrderResponse GetPendingSalesOrderExtended(string transactionId, bool includeSalesLines);
    }
}
