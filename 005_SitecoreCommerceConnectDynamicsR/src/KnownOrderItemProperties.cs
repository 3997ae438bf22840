/*
 * Property-name keys for order items. Color and ElectronicDeliveryEmail hold the same strings as
 * their KnowPropertyNames counterparts.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail
{
  /// <summary>Defines the KnowOrderItemProperties.</summary>
    public static class KnownOrderItemProperties
  {
    public const string Images = "Images";
    public const string Color = "Color";
    public const string OfferNames = "OfferNames";
    public const string ShippingAddress = "ShippingAddress";
    public const string ElectronicDeliveryEmail = "ElectronicDeliveryEmail";
  }
}
