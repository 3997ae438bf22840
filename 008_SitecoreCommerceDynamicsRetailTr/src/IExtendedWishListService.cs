/*
 * Declares the WCF wish list contract, exposing each method as a service operation. Every
 * operation takes a customer id. All except creation and listing also take a wish list id. The
 * item-removal and deletion operations return a NullResponse.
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
    public interface IExtendedWishListService
    {
        [OperationContract]
        WishListResponse AddItemsToWishListExtended(string customerId, string wishListId, IEnumerable<Listing> listings);

        [OperationContract]
        WishListResponse CreateWishListExtended(string customerId, string wishListName);

        [OperationContract]
        WishListResponse GetWishListExtended(string customerId, string wishListId);

        [OperationContract]
        WishListCollectionResponse GetWishListsForCurrentCustomerExtended(string customerId);

        /// <summary>
        /// Takes a single listing id string, unlike the add and update operations, which take
        /// Listing collections.
        /// </summary>
        [OperationContract]
        NullResponse RemoveItemFromWishListExtended(string customerId, string wishListId, string listingId);

        [OperationContract]
        WishListResponse UpdateItemsOnWishListExtended(string customerId, string wishListId, IEnumerable<Listing> listings);

        /// <summary>
        /// isFavorite is a nullable bool, so null may be passed alongside the name.
        /// </summary>
        [OperationContract]
        WishListResponse UpdateWishListPropertiesExtended(string customerId, string wishListId, string wishListName, bool? isFavorite);

        [OperationContract]
        NullResponse DeleteWishListExtended(string customerId, string wishListId);
    }
}
