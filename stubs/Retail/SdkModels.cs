// Stand-in for the retail e-commerce SDK's view models (Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models): the data
// contracts the transaction service puts on the wire, in the SDK's namespace, and the seed's shapes for the same data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models
{
    public enum ShoppingCartDataLevel
    {
        Minimal = 0,
        Extended = 1,
        All = 2
    }

    public enum SessionType
    {
        Anonymous,
        Authenticated
    }

    [DataContract]
    public enum CartType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Shopping = 1,
        [EnumMember(Value = "Checkout")]
        CheckoutCart = 2
    }

    public enum AddressType
    {
        None = 0,
        Delivery = 2,
        Payment = 5
    }

    public enum DeliveryPreferenceType
    {
        None,
        ShipToAddress,
        PickupFromStore,
        ElectronicDelivery,
        DeliverItemsIndividually
    }

    public enum LoyaltyCardTenderType
    {
        AsCardTender = 0,
        AsContactTender = 1,
        NoTender = 2,
        Blocked = 3
    }

    [DataContract]
    public class Address
    {
        [DataMember]
        public long RecordId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Street { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string ZipCode { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool IsPrimary { get; set; }

        [DataMember]
        public bool Deactivate { get; set; }

        [DataMember]
        public AddressType AddressType { get; set; }
    }

    [DataContract]
    public class ImageInfo
    {
        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public string AltText { get; set; }
    }

    [DataContract]
    public class ShoppingCart
    {
        [DataMember]
        public string CartId { get; set; }

        [DataMember]
        public CartType CartType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DateTime LastModifiedDate { get; set; }

        [DataMember]
        public decimal TotalAmount { get; set; }

        [DataMember]
        public string TotalAmountWithCurrency { get; set; }

        [DataMember]
        public string SubtotalWithCurrency { get; set; }

        [DataMember]
        public decimal DiscountAmount { get; set; }

        [DataMember]
        public string DiscountAmountWithCurrency { get; set; }

        [DataMember]
        public string ChargeAmountWithCurrency { get; set; }

        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        [DataMember]
        public string DeliveryModeId { get; set; }

        [DataMember]
        public string DeliveryModeDescription { get; set; }

        [DataMember]
        public Address ShippingAddress { get; set; }

        [DataMember]
        public string LoyaltyCardId { get; set; }

        [DataMember]
        public Collection<string> DiscountCodes { get; set; } = new Collection<string>();

        [DataMember]
        public Collection<string> PromotionLines { get; set; } = new Collection<string>();

        [DataMember]
        public Collection<TransactionItem> Items { get; set; } = new Collection<TransactionItem>();
    }

    [DataContract]
    public class TransactionItem
    {
        [DataMember]
        public string LineId { get; set; }

        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public string VariantInventoryDimensionId { get; set; }

        [DataMember]
        public long ProductId { get; set; }

        [DataMember]
        public string ProductDetails { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public ImageInfo Image { get; set; }

        [DataMember]
        public string ProductUrl { get; set; }

        [DataMember]
        public string PriceWithCurrency { get; set; }

        [DataMember]
        public decimal DiscountAmount { get; set; }

        [DataMember]
        public string DiscountAmountWithCurrency { get; set; }

        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        [DataMember]
        public string NetAmountWithCurrency { get; set; }

        [DataMember]
        public string OfferNames { get; set; }

        [DataMember]
        public string DeliveryModeId { get; set; }

        [DataMember]
        public string DeliveryModeDescription { get; set; }

        [DataMember]
        public string ElectronicDeliveryEmail { get; set; }

        [DataMember]
        public Address ShippingAddress { get; set; }

        [DataMember]
        public Collection<string> PromotionLines { get; set; } = new Collection<string>();
    }

    [DataContract]
    public class Listing
    {
        [DataMember]
        public long ListingId { get; set; }

        [DataMember]
        public string ProductDetails { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public decimal GiftCardAmount { get; set; }
    }

    [DataContract]
    public class ListingPrice
    {
        [DataMember]
        public long ListingId { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }

        [DataMember]
        public decimal BasePrice { get; set; }

        [DataMember]
        public string BasePriceWithCurrency { get; set; }

        [DataMember]
        public decimal AdjustedPrice { get; set; }

        [DataMember]
        public string AdjustedPriceWithCurrency { get; set; }
    }

    [DataContract]
    public class ChannelConfiguration
    {
        [DataMember]
        public string Currency { get; set; }

        [DataMember]
        public string CurrencySymbol { get; set; }

        [DataMember]
        public string GiftCardItemId { get; set; }

        [DataMember]
        public string EmailDeliveryModeCode { get; set; }

        [DataMember]
        public string PickupDeliveryModeCode { get; set; }
    }

    [DataContract]
    public class TenderType
    {
        [DataMember]
        public string TenderTypeId { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>What pays: CreditCard, GiftCard, LoyaltyCard or Cash.</summary>
        [DataMember]
        public string Kind { get; set; }
    }

    [DataContract]
    public class CardTypeInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string CardType { get; set; }
    }

    [DataContract]
    public class CountryRegionInfo
    {
        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string CountryName { get; set; }
    }

    [DataContract]
    public class StateProvinceInfo
    {
        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string StateId { get; set; }

        [DataMember]
        public string StateName { get; set; }
    }

    [DataContract]
    public class GiftCardInformation
    {
        [DataMember]
        public string GiftCardId { get; set; }

        [DataMember]
        public bool IsInfoAvailable { get; set; }

        [DataMember]
        public decimal Balance { get; set; }

        [DataMember]
        public string BalanceWithCurrency { get; set; }

        [DataMember]
        public string CurrencyCode { get; set; }
    }

    [DataContract]
    public class DeliveryOption
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [DataContract]
    public class LineDeliveryOption
    {
        [DataMember]
        public string LineId { get; set; }

        [DataMember]
        public Collection<DeliveryOption> DeliveryOptions { get; set; }
    }

    [DataContract]
    public class LineDeliveryPreference
    {
        [DataMember]
        public string LineId { get; set; }

        [DataMember]
        public Collection<DeliveryPreferenceType> DeliveryPreferenceTypes { get; set; }
    }

    [DataContract]
    public class CartDeliveryPreferences
    {
        [DataMember]
        public Collection<DeliveryPreferenceType> HeaderDeliveryPreferenceTypes { get; set; }

        [DataMember]
        public Collection<LineDeliveryPreference> LineDeliveryPreferences { get; set; }
    }

    [DataContract]
    public class SelectedDeliveryOption
    {
        [DataMember]
        public string DeliveryModeId { get; set; }

        [DataMember]
        public string DeliveryPreferenceId { get; set; }

        [DataMember]
        public Address CustomAddress { get; set; }

        [DataMember]
        public StoreProductAvailability StoreAddress { get; set; }

        [DataMember]
        public string ElectronicDeliveryEmail { get; set; }

        [DataMember]
        public string ElectronicDeliveryEmailContent { get; set; }
    }

    [DataContract]
    public class SelectedLineDeliveryOption : SelectedDeliveryOption
    {
        [DataMember]
        public string LineId { get; set; }
    }

    [DataContract]
    public class SelectedLineShippingInfo
    {
        [DataMember]
        public string LineId { get; set; }

        [DataMember]
        public Address ShipToAddress { get; set; }
    }

    [DataContract]
    public class Payment
    {
        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public string CardType { get; set; }

        [DataMember]
        public string CCID { get; set; }

        [DataMember]
        public int ExpirationMonth { get; set; }

        [DataMember]
        public int ExpirationYear { get; set; }

        [DataMember]
        public string NameOnCard { get; set; }

        [DataMember]
        public Address PaymentAddress { get; set; }
    }

    [DataContract]
    public class TenderDataLine
    {
        [DataMember]
        public decimal Amount { get; set; }

        [DataMember]
        public Payment PaymentCard { get; set; }

        [DataMember]
        public string GiftCardId { get; set; }

        [DataMember]
        public string LoyaltyCardId { get; set; }
    }

    [DataContract]
    public class SalesOrder
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string SalesId { get; set; }

        [DataMember]
        public string ConfirmationId { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public DateTime OrderPlacedDate { get; set; }

        [DataMember]
        public string CustomerId { get; set; }

        [DataMember]
        public string ReceiptEmail { get; set; }

        [DataMember]
        public string TotalAmountWithCurrency { get; set; }

        [DataMember]
        public string SubtotalWithCurrency { get; set; }

        [DataMember]
        public string DiscountAmountWithCurrency { get; set; }

        [DataMember]
        public string ChargeAmountWithCurrency { get; set; }

        [DataMember]
        public string TaxAmountWithCurrency { get; set; }

        [DataMember]
        public string DeliveryModeId { get; set; }

        [DataMember]
        public string DeliveryModeDescription { get; set; }

        [DataMember]
        public Address ShippingAddress { get; set; }

        [DataMember]
        public string LoyaltyCardId { get; set; }

        [DataMember]
        public Collection<string> DiscountCodes { get; set; }

        [DataMember]
        public Collection<TransactionItem> Items { get; set; }
    }

    [DataContract]
    public class Customer
    {
        [DataMember]
        public string AccountNumber { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public Address PrimaryAddress { get; set; }

        [DataMember]
        public Collection<Address> Addresses { get; set; } = new Collection<Address>();
    }

    /// <summary>The link between a storefront user and a back-office customer.</summary>
    public class UserCustomerMap
    {
        public string UserId { get; set; }

        public string CustomerId { get; set; }
    }

    [DataContract]
    public class LoyaltyCard
    {
        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public LoyaltyCardTenderType CardTenderType { get; set; }

        [DataMember]
        public string CustomerAccount { get; set; }

        [DataMember]
        public Collection<LoyaltyGroup> LoyaltyGroups { get; set; } = new Collection<LoyaltyGroup>();

        [DataMember]
        public Collection<LoyaltyRewardPoint> RewardPoints { get; set; } = new Collection<LoyaltyRewardPoint>();
    }

    [DataContract]
    public class LoyaltyGroup
    {
        [DataMember]
        public long RecordId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Collection<LoyaltyTier> LoyaltyTiers { get; set; }

        [DataMember]
        public Collection<LoyaltyCardTier> LoyaltyCardTiers { get; set; }
    }

    [DataContract]
    public class LoyaltyTier
    {
        [DataMember]
        public long RecordId { get; set; }

        [DataMember]
        public string TierId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public decimal TierLevel { get; set; }
    }

    [DataContract]
    public class LoyaltyCardTier
    {
        [DataMember]
        public long LoyaltyTierRecordId { get; set; }

        [DataMember]
        public string TierId { get; set; }

        [DataMember]
        public DateTime ValidFrom { get; set; }

        [DataMember]
        public string ValidFromFriendly { get; set; }

        [DataMember]
        public DateTime ValidTo { get; set; }

        [DataMember]
        public string ValidToFriendly { get; set; }
    }

    [DataContract]
    public class LoyaltyRewardPoint
    {
        [DataMember]
        public string RewardPointId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string RewardPointType { get; set; }

        [DataMember]
        public string RewardPointCurrency { get; set; }

        [DataMember]
        public bool IsRedeemable { get; set; }

        [DataMember]
        public decimal IssuedPoints { get; set; }

        [DataMember]
        public decimal UsedPoints { get; set; }

        [DataMember]
        public decimal ExpiredPoints { get; set; }

        [DataMember]
        public decimal ActivePoints { get; set; }
    }

    [DataContract]
    public class LoyaltyCardTransaction
    {
        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string CardNumber { get; set; }

        [DataMember]
        public string RewardPointId { get; set; }

        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public string EntryDate { get; set; }

        [DataMember]
        public string EntryTime { get; set; }

        [DataMember]
        public string EntryTypeFriendly { get; set; }

        [DataMember]
        public string ExpirationDateFriendly { get; set; }

        [DataMember]
        public decimal RewardPointAmountQuantity { get; set; }
    }

    [DataContract]
    public class WishList
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool? IsFavorite { get; set; }

        [DataMember]
        public string CustomerId { get; set; }

        [DataMember]
        public Collection<WishListLine> WishListLines { get; set; } = new Collection<WishListLine>();
    }

    [DataContract]
    public class WishListLine
    {
        /// <summary>The listing id as text: a list holds one line per listing.</summary>
        [DataMember]
        public string LineId { get; set; }

        [DataMember]
        public long ProductId { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public string PriceWithCurrency { get; set; }

        [DataMember]
        public ImageInfo Image { get; set; }
    }

    /// <summary>A store, its address, and (when asked) its stock of some items.</summary>
    [DataContract]
    public class StoreProductAvailability : Address
    {
        [DataMember]
        public string StoreId { get; set; }

        [DataMember]
        public string StoreName { get; set; }

        [DataMember]
        public decimal Latitude { get; set; }

        [DataMember]
        public decimal Longitude { get; set; }

        [DataMember]
        public decimal Distance { get; set; }

        [DataMember]
        public Collection<StoreProductAvailabilityItem> ProductAvailabilities { get; set; }

        /// <summary>The store's stock by listing id (seed data, not sent).</summary>
        [JsonProperty]
        public Dictionary<long, decimal> Stock { get; set; } = new Dictionary<long, decimal>();
    }

    [DataContract]
    public class StoreProductAvailabilityItem
    {
        [DataMember]
        public long ProductId { get; set; }

        [DataMember]
        public string ItemId { get; set; }

        [DataMember]
        public string InventoryLocationId { get; set; }

        [DataMember]
        public decimal AvailableQuantity { get; set; }
    }

    [DataContract]
    public class ListingAvailableQuantity
    {
        [DataMember]
        public long ListingId { get; set; }

        [DataMember]
        public decimal AvailableQuantity { get; set; }
    }

    /// <summary>
    /// KitLine, KitLineProductProperty, StorefrontListItem and ProductOption have no members in
    /// this stub. The SDK's versions carry product data, so none of their fields can be set, read
    /// or serialized here.
    /// </summary>
    [DataContract]
    public class KitLine
    {
    }

    public class KitLineProductProperty
    {
    }

    [DataContract]
    public class StorefrontListItem
    {
    }

    [DataContract]
    public class ProductOption
    {
    }
}
