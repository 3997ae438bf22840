// Stand-in for the commerce framework's entities that analytics payloads and outcomes carry: carts and orders with
// their lines, products, adjustments, parties, shipping and payment, prices and totals, users and customers.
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
    public class StockStatus
    {
        public string Name { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Prices
{
    public class Price
    {
        public decimal Amount { get; set; }

        public string CurrencyCode { get; set; }
    }

    public class TaxTotal
    {
        public decimal Amount { get; set; }
    }

    public class Total
    {
        public decimal Amount { get; set; }

        public string CurrencyCode { get; set; }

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

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }

    public class CommerceCustomer : Entity
    {
        public string Name { get; set; }
    }
}

namespace Sitecore.Commerce.Entities.Carts
{
    /// <summary>
    /// Its collections start empty, as the framework's do.
    /// </summary>
    public class Cart : Entity
    {
        public string ShopName { get; set; }

        public string UserId { get; set; }

        public string CustomerId { get; set; }

        public string Email { get; set; }

        public string Status { get; set; }

        public string CurrencyCode { get; set; }

        public Total Total { get; set; }

        public CartParty BuyerCustomerParty { get; set; }

        public CartParty AccountingCustomerParty { get; set; }

        public ReadOnlyCollection<CartLine> Lines { get; set; } = Empty<CartLine>();

        public ReadOnlyCollection<CartAdjustment> Adjustments { get; set; } = Empty<CartAdjustment>();

        public ReadOnlyCollection<Party> Parties { get; set; } = Empty<Party>();

        public ReadOnlyCollection<ShippingInfo> Shipping { get; set; } = Empty<ShippingInfo>();

        public ReadOnlyCollection<PaymentInfo> Payment { get; set; } = Empty<PaymentInfo>();

        internal static ReadOnlyCollection<T> Empty<T>()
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
}
