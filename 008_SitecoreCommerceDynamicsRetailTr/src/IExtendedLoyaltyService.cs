/*
 * Declares the WCF loyalty contract, exposing each method as a service operation. The cart-based
 * operations return a ShoppingCartResponse. The card lookups return a LoyaltyCardsResponse, keyed
 * either by customer id or by a single card number.
 */
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedLoyaltyService
    {
        [OperationContract]
        ShoppingCartResponse GenerateLoyaltyCardIdExtended(string cartId, string customerId, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        LoyaltyCardsResponse GetLoyaltyCardsExtended(string customerId);

        [OperationContract]
        LoyaltyCardsResponse GetLoyaltyCardStatusExtended(string loyaltyCardNumber);

        [OperationContract]
        LoyaltyCardsResponse GetAllLoyaltyCardsStatusExtended(string customerId);

        /// <summary>
        /// Takes the card id as a plain string alongside the cart and customer ids.
        /// </summary>
        [OperationContract]
        ShoppingCartResponse UpdateLoyaltyCardIdExtended(string cartId, string customerId, string loyaltyCardId, ShoppingCartDataLevel dataLevel);
    }
}
