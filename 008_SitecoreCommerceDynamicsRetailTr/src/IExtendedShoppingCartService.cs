/*
 * Declares the WCF shopping cart contract, exposing each method as a service operation. Every
 * operation returns a ShoppingCartResponse and takes a ShoppingCartDataLevel. Most identify the
 * cart by its id together with a customer id.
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
    public interface IExtendedShoppingCartService
    {
        [OperationContract]
        ShoppingCartResponse GetShoppingCartExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse AddItemsExtended(string shoppingCartId, string customerId, IEnumerable<Listing> listings, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Removal is by line id strings, whereas adding takes Listing objects and updating takes
        /// TransactionItem objects.
        /// </summary>
        [OperationContract]
        ShoppingCartResponse RemoveItemsExtended(string shoppingCartId, string customerId, IEnumerable<string> lineIds, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse UpdateItemsExtended(string shoppingCartId, string customerId, IEnumerable<TransactionItem> items, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// Takes the anonymous cart id and a customer id, not two cart ids.
        /// </summary>
        [OperationContract]
        ShoppingCartResponse MergeCarts(string anonymousShoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);

        [OperationContract]
        ShoppingCartResponse GetPromotionsExtended(string shoppingCartId, string customerId, ShoppingCartDataLevel dataLevel);

        /// <summary>
        /// One operation takes the promotion code with an isAdd flag, instead of separate add and
        /// remove operations.
        /// </summary>
        [OperationContract]
        ShoppingCartResponse AddOrRemovePromotionCodeExtended(string shoppingCartId, string customerId, string promotionCode, bool isAdd, ShoppingCartDataLevel dataLevel);
    }
}
