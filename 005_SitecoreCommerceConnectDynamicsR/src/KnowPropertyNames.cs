/*
 * Gathers the string keys used as property names in one place, so code that sets a property and
 * code that reads it can share one constant instead of repeating a literal. Most values are
 * spelled exactly like their identifiers. BasketErrors and SwitcherName are the exceptions.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the KnowPropertyNames.</summary>
  public static class KnowPropertyNames
  {
    /// <summary>
    /// Because each value here matches its identifier, renaming a constant leaves the key
    /// unchanged. Editing a value changes the key for every user of that constant.
    /// </summary>
    public const string ChannelId = "ChannelId";
    public const string IsEmailShippingMethod = "IsEmailShippingMethod";
    public const string IsShipToStoreShippingMethod = "IsShipToStoreShippingMethod";
    public const string ShippingMethodId = "ShippingMethodId";
    public const string ShippingPreferences = "ShippingPreferences";
    public const string ProductAvailabilities = "ProductAvailabilities";
    public const string Distance = "Distance";
    public const string Longitude = "Longitude";
    public const string Latitude = "Latitude";
    public const string Address = "Address";
    public const string Balance = "Balance";
    public const string GiftCardId = "GiftCardId";
    public const string Type = "Type";
    public const string Code = "Code";
    public const string Phone = "Phone";
    public const string Name = "Name";
    public const string CustomerId = "CustomerId";
    public const string IsFavorite = "IsFavorite";
    public const string Lines = "Lines";
    public const string ExternalId = "ExternalId";
    public const string Quantity = "Quantity";
    public const string Product = "Product";
    public const string LoyaltyPrograms = "LoyaltyPrograms";
    public const string CardTenderType = "CardTenderType";
    public const string CardNumber = "CardNumber";
    public const string Total = "Total";
    public const string TierId = "TierId";

    /// <summary>Defined ValidFrom</summary>
    public const string ValidFrom = "ValidFrom";
    /// <summary>
    /// The Friendly keys are separate strings from ValidFrom and ValidTo, so both forms can be held
    /// side by side under different names.
    /// </summary>
    public const string ValidFromFriendly = "ValidFromFriendly";

    /// <summary>Defined ValidTo</summary>
    public const string ValidTo = "ValidTo";
    public const string ValidToFriendly = "ValidToFriendly";
    public const string Description = "Description";
    public const string LoyaltyTiers = "LoyaltyTiers";

    /// <summary>
    /// LoyaltyProgram and LoyaltyTier differ from LoyaltyPrograms and LoyaltyTiers above only by
    /// the trailing s. They are distinct keys, so the singular and plural forms are not
    /// interchangeable.
    /// </summary>
    public const string LoyaltyProgram = "LoyaltyProgram";
    public const string LoyaltyTier = "LoyaltyTier";
    public const string LoyaltyPoints = "LoyaltyPoints";
    public const string LoyaltyCardTiers = "LoyaltyCardTiers";
    public const string IsRedeemable = "IsRedeemable";
    public const string CurrencyCode = "CurrencyCode";
    public const string RewardPointId = "RewardPointId";
    public const string IssuedPoints = "IssuedPoints";
    public const string UsedPoints = "UsedPoints";
    public const string ExpiredPoints = "ExpiredPoints";
    public const string ActivePoints = "ActivePoints";
    public const string TierLevel = "TierLevel";

    /// <summary>Defines the Errors property.</summary>
    public const string BasketErrors = "_Basket_Errors";

    public const string Amount = "Amount";
    public const string ShippingOptionType = "ShippingOptionType";
    public const string ShippingMethods = "ShippingMethods";
    public const string LineId = "LineId";
    public const string ShippingMethodName = "ShippingMethodName";
    /// <summary>
    /// ElectronicDeliveryEmail and Color below share their values with the same-named constants in
    /// KnownOrderItemProperties, so both classes name the same keys.
    /// </summary>
    public const string ElectronicDeliveryEmail = "ElectronicDeliveryEmail";
    public const string ElectronicDeliveryEmailContent = "ElectronicDeliveryEmailContent";
    public const string IsPrimary = "IsPrimary";
    public const string Color = "Color";
    public const string ItemId = "ItemId";
    public const string PrimaryAddress = "PrimaryAddress";
    /// <summary>
    /// This value is not its own identifier, so it must be used as given rather than rebuilt from
    /// the name.
    /// </summary>
    public const string SwitcherName = "ax";
  }
}
