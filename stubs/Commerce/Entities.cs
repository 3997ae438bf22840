// Stand-in for the commerce framework's entities: carts and orders with their lines, products, adjustments, parties,
// shipping and payment, prices and totals, users and customers, gift cards, loyalty, stock, payment and shipping
// options, wish lists.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Data;

namespace Sitecore.Commerce.Entities
{
    public class Party : Entity
    {
        public string PartyId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Company { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipPostalCode { get; set; }

        public string Country { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Inventory
{
    public class StockStatus : EnumType<StockStatus>
    {
        public StockStatus()
        {
        }

        public StockStatus(int value, string name) : base(value, name)
        {
        }

        /// <summary>
        /// Only InStock and OutOfStock are defined in this stub. The framework's StockStatus also
        /// has PreOrderable and BackOrderable, so code that tests for those has nothing to compare
        /// against here.
        /// </summary>
        public static StockStatus InStock
        {
            get { return new StockStatus(1, "InStock"); }
        }

        public static StockStatus OutOfStock
        {
            get { return new StockStatus(2, "OutOfStock"); }
        }
    }

    public class IndexStockInformation : Entity
    {
        public InventoryProduct Product { get; set; }

        public bool PreOrderable { get; set; }

        public IReadOnlyCollection<string> InStockLocations { get; set; }

        public IReadOnlyCollection<string> OrderableLocations { get; set; }

        public IReadOnlyCollection<string> OutOfStockLocations { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Prices
{
    public class Price : Entity
    {
        public decimal Amount { get; set; }

        public string CurrencyCode { get; set; }
    }

    public class TaxTotal : Entity
    {
        public decimal Amount { get; set; }

        public string Description { get; set; }
    }

    public class Total : Entity
    {
        public decimal Amount { get; set; }

        public string CurrencyCode { get; set; }

        public string Description { get; set; }

        public TaxTotal TaxTotal { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Catalog
{
    public enum SortDirection
    {
        Ascending = 0,
        Descending = 1,
    }
}

namespace Sitecore.Commerce.Entities.Customers
{
    public class CommerceUser : Entity
    {
        public string UserName { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public DateTime CreationDate { get; set; }

        public ReadOnlyCollection<string> Shops { get; set; } = Carts.Cart.Empty<string>();

        public ReadOnlyCollection<string> Customers { get; set; } = Carts.Cart.Empty<string>();
    }

    public class CommerceCustomer : Entity
    {
        public string Name { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Carts
{
    /// <summary>
    /// What carts, orders and order headers share.
    /// </summary>
    public class CartBase : MappedEntity
    {
        public string ShopName { get; set; }

        public string UserId { get; set; }

        public string CustomerId { get; set; }

        public string Name { get; set; }

        public string CartType { get; set; }

        public string Email { get; set; }

        public string Status { get; set; }

        public string CurrencyCode { get; set; }

        public bool IsLocked { get; set; }

        public int LineItemCount { get; set; }
    }

    /// <summary>
    /// Its collections start empty, as the framework's do.
    /// </summary>
    public class Cart : CartBase
    {
        public string LoyaltyCardID { get; set; }

        public Total Total { get; set; }

        public CartParty BuyerCustomerParty { get; set; }

        public CartParty AccountingCustomerParty { get; set; }

        public ReadOnlyCollection<CartLine> Lines { get; set; } = Empty<CartLine>();

        public ReadOnlyCollection<CartAdjustment> Adjustments { get; set; } = Empty<CartAdjustment>();

        public ReadOnlyCollection<Party> Parties { get; set; } = Empty<Party>();

        public ReadOnlyCollection<ShippingInfo> Shipping { get; set; } = Empty<ShippingInfo>();

        public ReadOnlyCollection<PaymentInfo> Payment { get; set; } = Empty<PaymentInfo>();

        public static ReadOnlyCollection<T> Empty<T>()
        {
            return new ReadOnlyCollection<T>(new List<T>());
        }
    }

    public class CartParty
    {
        public string PartyID { get; set; }

        public string Name { get; set; }
    }

    public class CartLine : Entity
    {
        public uint LineNumber { get; set; }

        public string ExternalCartLineId { get; set; }

        public uint Quantity { get; set; }

        public CartProduct Product { get; set; }

        public Total Total { get; set; }

        public ReadOnlyCollection<CartAdjustment> Adjustments { get; set; } = Cart.Empty<CartAdjustment>();

        public ReadOnlyCollection<CartLine> SubLines { get; set; } = Cart.Empty<CartLine>();
    }

    public class CartProduct : Entity
    {
        public string ProductId { get; set; }

        public string ProductName { get; set; }

        public ID SitecoreProductItemId { get; set; }

        public Price Price { get; set; }

        public StockStatus StockStatus { get; set; }

        public DateTime? InStockDate { get; set; }

        public DateTime? ShippingDate { get; set; }
    }

    public class CartAdjustment : Entity
    {
        public uint LineNumber { get; set; }

        public bool IsCharge { get; set; }

        public string Description { get; set; }

        public float Percentage { get; set; }

        public decimal Amount { get; set; }
    }

    public class ShippingInfo : Entity
    {
        public string PartyID { get; set; }

        public string ShippingMethodID { get; set; }

        public IReadOnlyCollection<string> LineIDs { get; set; } = Cart.Empty<string>();
    }

    public class PaymentInfo : Entity
    {
        public string PartyID { get; set; }

        public string PaymentMethodID { get; set; }

        public string PaymentProviderID { get; set; }

        public IReadOnlyCollection<string> LineIDs { get; set; } = Cart.Empty<string>();
    }
}

namespace Sitecore.Commerce.Entities.Orders
{
    using Sitecore.Commerce.Entities.Carts;

    public class Order : Cart
    {
        public string OrderID { get; set; }

        public DateTime OrderDate { get; set; }
    }

    public class OrderHeader : CartBase
    {
        public string OrderID { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.GiftCards
{
    using Sitecore.Commerce.Entities.Carts;

    public class GiftCard : Entity
    {
        public string CurrencyCode { get; set; }

        public decimal Balance { get; set; }
    }

    public class GiftCardPaymentInfo : PaymentInfo
    {
        public decimal Amount { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.LoyaltyPrograms
{
    using Sitecore.Commerce.Entities.Carts;

    public enum RewardPointType
    {
        NotRedeemable,
        Redeemable,
    }

    public class LoyaltyCard : Entity
    {
        public string CardNumber { get; set; }

        public string CustomerId { get; set; }

        public string ShopName { get; set; }

        public ReadOnlyCollection<LoyaltyRewardPoint> RewardPoints { get; set; } = Cart.Empty<LoyaltyRewardPoint>();
    }

    public class LoyaltyRewardPoint : Entity
    {
        public string Description { get; set; }

        public string CurrencyCode { get; set; }

        public RewardPointType RewardPointType { get; set; }

        public decimal IssuedPoints { get; set; }

        public decimal UsedPoints { get; set; }

        public decimal ExpiredPoints { get; set; }

        public decimal ActivePoints { get; set; }
    }

    public class LoyaltyProgramStatus : Entity
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public ReadOnlyCollection<LoyaltyTier> LoyaltyTiers { get; set; } = Cart.Empty<LoyaltyTier>();

        public ReadOnlyCollection<LoyaltyCardTier> LoyaltyCardTiers { get; set; } = Cart.Empty<LoyaltyCardTier>();
    }

    public class LoyaltyTier : Entity
    {
        public string TierId { get; set; }

        public string Description { get; set; }

        public decimal TierLevel { get; set; }
    }

    public class LoyaltyCardTier : Entity
    {
        public string TierId { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }
    }

    public class LoyaltyRewardPointEntryType : EnumType<LoyaltyRewardPointEntryType>
    {
        public LoyaltyRewardPointEntryType()
        {
        }

        public LoyaltyRewardPointEntryType(int value, string name) : base(value, name)
        {
        }
    }

    public class LoyaltyCardTransaction : Entity
    {
        public string ShopName { get; set; }

        public decimal RewardPointAmount { get; set; }

        public LoyaltyRewardPointEntryType EntryType { get; set; } = new LoyaltyRewardPointEntryType();

        public DateTime EntryDateTime { get; set; }

        public DateTime ExpirationDate { get; set; }
    }

    public class LoyaltyCardPaymentInfo : PaymentInfo
    {
        public decimal Amount { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Payments
{
    public class PaymentMethod : Entity
    {
        public string Description { get; set; }
    }

    public class PaymentOptionType : EnumType<PaymentOptionType>
    {
        public PaymentOptionType()
        {
        }

        public PaymentOptionType(int value, string name) : base(value, name)
        {
        }

        public static PaymentOptionType PayCard
        {
            get { return new PaymentOptionType(1, "PayCard"); }
        }

        public static PaymentOptionType PayLoyaltyCard
        {
            get { return new PaymentOptionType(2, "PayLoyaltyCard"); }
        }

        public static PaymentOptionType PayGiftCard
        {
            get { return new PaymentOptionType(3, "PayGiftCard"); }
        }
    }

    public class PaymentOption : Entity
    {
        public PaymentOptionType PaymentOptionType { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Shipping
{
    public class ShippingOptionType : EnumType<ShippingOptionType>
    {
        public ShippingOptionType()
        {
        }

        public ShippingOptionType(int value, string name) : base(value, name)
        {
        }

        public static ShippingOptionType None
        {
            get { return new ShippingOptionType(0, "None"); }
        }

        public static ShippingOptionType ShipToAddress
        {
            get { return new ShippingOptionType(1, "ShipToAddress"); }
        }

        public static ShippingOptionType PickupFromStore
        {
            get { return new ShippingOptionType(2, "PickupFromStore"); }
        }

        public static ShippingOptionType ElectronicDelivery
        {
            get { return new ShippingOptionType(3, "ElectronicDelivery"); }
        }

        public static ShippingOptionType DeliverItemsIndividually
        {
            get { return new ShippingOptionType(4, "DeliverItemsIndividually"); }
        }
    }

    public class ShippingOption : Entity
    {
        public ShippingOptionType ShippingOptionType { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class ShippingMethod : Entity
    {
        public string Description { get; set; }
    }

    public class LineShippingOption : Entity
    {
        public string LineId { get; set; }

        public IReadOnlyCollection<ShippingOption> ShippingOptions { get; set; }
    }

    public class ShippingMethodPerItem : Entity
    {
        public string LineId { get; set; }

        public IReadOnlyCollection<ShippingMethod> ShippingMethods { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.WishLists
{
    using Sitecore.Commerce.Entities.Carts;

    public class WishListHeader : Entity
    {
        public string CustomerId { get; set; }

        public string Name { get; set; }

        public bool IsFavorite { get; set; }
    }

    public class WishList : WishListHeader
    {
        public string UserId { get; set; }

        public string ShopName { get; set; }

        public ReadOnlyCollection<WishListLine> Lines { get; set; } = Cart.Empty<WishListLine>();
    }

    public class WishListLine : Entity
    {
        public uint Quantity { get; set; }

        public CartProduct Product { get; set; }

        public Total Total { get; set; }
    }
}
