/*
 * Declares the WCF sales-order contract, exposing each method as a service operation. Every
 * operation takes an includeSalesLines flag. The lookups differ only in their key: account number,
 * sales id, confirmation id or transaction id.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedOrderService
    {
        [OperationContract]
        SalesOrderCollectionResponse GetSalesOrdersByCustomerExtended(string accountNumber, bool includeSalesLines);

        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrderExtended(string salesId, bool includeSalesLines);

        [OperationContract]
        SalesOrderResponse GetCommittedSalesOrderByConfirmationIdExtended(string confirmationId, bool includeSalesLines);

        /// <summary>
        /// Keyed by transaction id rather than by sales id.
        /// </summary>
        [OperationContract]
        SalesOrderResponse GetPendingSalesOrderExtended(string transactionId, bool includeSalesLines);
    }
}
