namespace Sitecore.Commerce.Connect.DynamicsRetail 
{
[Sitecore.Globalization.LocalizationTexts(ModuleName = "Sitecore.Commerce.Connect.DynamicsRetail")]
public static class Texts 
{ 
/// <summary>
  ///   Looks up a localized string similar to The Channel you are trying to connect is not configured.
///</summary>
public const string ChannelNotFoundError = "The Channel you are trying to connect is not configured";

/// <summary>
  ///   Looks up a localized string similar to One or more items were removed from your cart due to an unexpected issue.
///</summary>
public const string ItemsRemovedFromCartError = "One or more items were removed from your cart due to an unexpected issue";

/// <summary>
  ///   Looks up a localized string similar to No delivery preference.
///</summary>
public const string NoDeliveryPreference = "No delivery preference";

/// <summary>
  ///   Looks up a localized string similar to Ship items.
///</summary>
public const string ShipToNewAddress = "Ship items";

/// <summary>
  ///   Looks up a localized string similar to Pick up items in store.
///</summary>
public const string PickupFromStore = "Pick up items in store";

/// <summary>
  ///   Looks up a localized string similar to Select delivery options by item.
///</summary>
public const string ShipItemsIndividually = "Select delivery options by item";

/// <summary>
  ///   Looks up a localized string similar to Email.
///</summary>
public const string EmailDelivery = "Email";

/// <summary>
  ///   Looks up a localized string similar to User is not authorized to merge shopping carts. This operation is only valid for a signed-in user.
///</summary>
public const string UserIsNotAuthorizedError = "User is not authorized to merge shopping carts. This operation is only valid for a signed-in user";

/// <summary>
  ///   Looks up a localized string similar to User {0} already exists.
///</summary>
public const string UserAlreadyExistsError = "User {0} already exists";

/// <summary>
  ///   Looks up a localized string similar to Order {0} was not found..
///</summary>
public const string OrderWasNotFoundError = "Order {0} was not found.";

/// <summary>
  ///   Looks up a localized string similar to Gift card {0} was not found..
///</summary>
public const string GiftCardWasNotFoundError = "Gift card {0} was not found.";

/// <summary>
  ///   Looks up a localized string similar to The parameter &apos;{0}&apos; can not be null or empty..
///</summary>
public const string ParameterNullOrEmptyError = "The parameter \'{0}\' can not be null or empty.";

/// <summary>
  ///   Looks up a localized string similar to Required license is missing..
///</summary>
public const string LicenseError = "Required license is missing.";

/// <summary>
  ///   Looks up a localized string similar to You require the following license to use the Sitecore Dynamics Connect module. &apos;{0}&apos;.
///</summary>
public const string LicenseErrorDetails = "You require the following license to use the Sitecore Dynamics Connect module. \'{0}\'";

/// <summary>
  ///   Looks up a localized string similar to Context site cannot be null..
///</summary>
public const string ContextSiteCannotBeNull = "Context site cannot be null.";

/// <summary>
  ///   Looks up a localized string similar to Operator is not supported..
///</summary>
public const string OperatorIsNotSupported = "Operator is not supported.";

/// <summary>
  ///   Looks up a localized string similar to Product or variant id &apos;{0}&apos; is invalid..
///</summary>
public const string InvalidProductOrVariantIdError = "Product or variant id \'{0}\' is invalid.";

/// <summary>
  ///   Looks up a localized string similar to Unable to apply a promotion code if the cart is empty.
///</summary>
public const string EmptyCartPromoCodeError = "Unable to apply a promotion code if the cart is empty";
}
}
