/*
 * Names of pipelines, kept as strings. Values starting with "translate." name conversions, read
 * from the constant names as source To target. Values starting with "commerce." are grouped by an
 * area segment such as stores, orders, customers, wishLists or loyaltyPrograms.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the PipelineNames.</summary>
    public static class PipelineNames
  {
    /// <summary>Defines the TranslateLoyaltyCardToEntity pipeline name.</summary>
    public const string TranslateLoyaltyCardToEntity = "translate.loyaltyCardToEntity";

    /// <summary>Defines the TranslateEntityToLoyaltyCard pipeline name.</summary>
    public const string TranslateEntityToLoyaltyCard = "translate.entityToLoyaltyCard";
    /// <summary>
    /// From here on, the word To in each name marks the direction of a conversion.
    /// TranslateEntityToStoreAvailability and TranslateStoreAvailabilityToEntity therefore name
    /// opposite directions of one mapping, and swapping them selects the reverse conversion.
    /// </summary>
    public const string TranslateAvailableQuantityToStockInformation = "translate.availableQuantityToStockInformation";
    public const string TranslateLoyaltyCardTransactionToEntity = "translate.loyaltyCardTransactionToEntity";
    public const string TranslateListingPriceToEntity = "translate.listingPriceToEntity";
    public const string TranslateEntityToStoreAvailability = "translate.entityToStoreAvailability";
    public const string TranslateStoreAvailabilityToEntity = "translate.storeAvailabilityToEntity";
    public const string TranslateStoreToEntity = "translate.storeToEntity";
    public const string TranslateGiftCardToEntity = "translate.giftCardToEntity";
    public const string TranslateEntityToShoppingCart = "translate.entityToShoppingCart";
    public const string TranslateEntityToShoppingCartItem = "translate.entityToShoppingCartItem";
    /// <summary>
    /// TranslateUserEntityToCustomer and TranslateCustomerEntityToCustomer differ only in the
    /// source segment of their values, and the same holds for the two reverse names below. Choosing
    /// the wrong one runs a different pipeline.
    /// </summary>
    public const string TranslateUserEntityToCustomer = "translate.userEntityToCustomer";
    public const string TranslateCustomerEntityToCustomer = "translate.customerEntityToCustomer";
    public const string TranslateShoppingCartToEntity = "translate.shoppingCartToEntity";
    public const string TranslateShoppingCartItemToEntity = "translate.shoppingCartItemToEntity";
    public const string TranslateCustomerToUserEntity = "translate.customerToUserEntity";
    public const string TranslateCustomerToCustomerEntity = "translate.customerToCustomerEntity";
    public const string TranslateAddressToEntity = "translate.addressToEntity";
    public const string TranslateEntityToAddress = "translate.entityToAddress";
    public const string TranslateWishListToEntity = "translate.wishListToEntity";
    public const string TranslateEntityToWishList = "translate.entityToWishList";
    public const string TranslateWishListLineToEntity = "translate.wishListLineToEntity";
    public const string TranslateEntityToWishListLine = "translate.entityToWishListLine";
    public const string TranslateOrderToEntity = "translate.orderToEntity";
    public const string TranslateOrderItemToEntity = "translate.orderItemToEntity";
    /// <summary>
    /// This shares the orderTo prefix with TranslateOrderToEntity but is a separate pipeline name
    /// with a different target.
    /// </summary>
    public const string TranslateOrderToOrderHeaderEntity = "translate.orderToOrderHeaderEntity";
    public const string UpdateLoyaltyCardIdInCart = "commerce.loyaltyPrograms.updateLoyaltyCardIdInCart";
    /// <summary>
    /// StoreServiceProvider passes literal strings equal to these two values rather than using the
    /// constants. Editing either value here therefore does not change which pipeline those calls
    /// run.
    /// </summary>
    public const string GetNearbyStoresWithAvailability = "commerce.stores.getNearbyStoresWithAvailability";
    public const string GetNearbyStores = "commerce.stores.getNearbyStores";
    public const string GetAvailableRegions = "commerce.orders.getAvailableRegions";
    public const string GetAvailableCountries = "commerce.orders.getAvailableCountries";

    /// <summary>
    /// These three follow the commerce.area.operation pattern of the names above, each within its
    /// own area segment.
    /// </summary>
    public const string GetWishList = "commerce.wishLists.getWishList";
    public const string GetCustomer = "commerce.customers.getCustomer";
    public const string GetLoyaltyCards = "commerce.loyaltyPrograms.getLoyaltyCards";

  }
}
