// Stand-in for the catalog-server connector's order models (Sitecore.Commerce.Connect.CommerceServer.Orders.Models):
// the framework's carts, lines, products, totals, prices, parties, orders and card payments with the connector's
// further members.
using System;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Prices;

namespace Sitecore.Commerce.Connect.CommerceServer.Orders.Models
{
    public class CommerceCart : Cart
    {
    }

    public class CommerceCartLine : CartLine
    {
        public bool AllowBackordersAndPreorders { get; set; }

        public string ShippingMethodName { get; set; }

        public string ShippingAddressId { get; set; }
    }

    public class CommerceCartProduct : CartProduct
    {
        public string ProductCatalog { get; set; }

        public string ProductCategory { get; set; }

        public string ProductVariantId { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }

    public class CommerceTotal : Total
    {
        public decimal Subtotal { get; set; }

        public decimal ShippingTotal { get; set; }

        public decimal OrderLevelDiscountAmount { get; set; }

        public decimal LineItemDiscountAmount { get; set; }
    }

    public class CommercePrice : Price
    {
        public decimal ListPrice { get; set; }
    }

    public class CommerceParty : Party
    {
        public string Name { get; set; }

        public string CountryCode { get; set; }

        public string RegionCode { get; set; }

        public string RegionName { get; set; }

        public bool IsPrimary { get; set; }
    }

    public class CommerceOrder : Order
    {
        public DateTime Created { get; set; }

        public string TrackingNumber { get; set; }
    }

    public class CommerceOrderHeader : OrderHeader
    {
        public bool IsEmpty { get; set; }

        public DateTime LastModified { get; set; }

        public string SoldToAddressId { get; set; }
    }

    public class CommerceCreditCardPaymentInfo : PaymentInfo
    {
        public string CreditCardNumber { get; set; }

        public string ValidationCode { get; set; }

        public int ExpirationMonth { get; set; }

        public int ExpirationYear { get; set; }

        public string CustomerNameOnPayment { get; set; }

        public decimal Amount { get; set; }
    }
}
