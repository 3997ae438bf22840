/*
 * Drives the storefront's cart operations through the cart provider exposed as Carts, and checks
 * the carts and messages that come back. All classes in the TransactionService collection share
 * one TransactionServiceHost. Most tests start from NewCart, fill it with AddLines, and pass each
 * returned cart into the next call, so totals and line ids come from the service's latest answer.
 * Failed calls are expected to report Success false and to copy their messages into the cart's
 * _Basket_Errors property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Pipelines;
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Carts;
using Sitecore.Commerce.DynamicsRetail.TransactionService;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Shipping;
using Sitecore.Commerce.Services.Carts;
using Tests.TransactionService;
using Xunit;
using static Tests.Storefront.Storefront;

namespace Tests.Storefront
{
    /// <summary>
    /// Part 005's cart jobs, called as the storefront calls them (the framework's cart provider, the pipelines of
    /// 005's config) against part 008 served on loopback.
    /// </summary>
    [Collection("TransactionService")]
    public class CartTests
    {
        private readonly TransactionServiceHost host;

        public CartTests(TransactionServiceHost host)
        {
            this.host = host;
            // xUnit creates a new instance for each test, so Connect runs with the shared host
            // before every test.
            Connect(host);
        }

        [Fact]
        public void AnUnknownCartLoadsAsANewEmptyCartInTheStorefrontsCurrency()
        {
            var result = Carts.LoadCart(new LoadCartRequest("Storefront", "no-such-cart", Guid.NewGuid().ToString()));

            Assert.True(result.Success);
            Assert.Empty(result.SystemMessages);
            // The requested id comes back as the new cart's ExternalId, so the caller can keep
            // using the id it asked for.
            Assert.Equal("no-such-cart", result.Cart.ExternalId);
            Assert.Empty(result.Cart.Lines);
            Assert.Equal("USD", result.Cart.CurrencyCode);
        }

        [Fact]
        public void LoadingACartDropsItsLinesWithoutProductDetails()
        {
            var cartId = Guid.NewGuid().ToString("N");
            // The line goes straight to the service client, bypassing the provider, so the stored
            // line has empty product details.
            var listings = new[] { new Listing { ListingId = long.Parse(Belt), Quantity = 1, ProductDetails = string.Empty } };
            this.host.Client<IExtendedShoppingCartService>("ShoppingCartService").AddItemsExtended(cartId, null, listings, ShoppingCartDataLevel.All);

            var result = Carts.LoadCart(new LoadCartRequest("Storefront", cartId, Guid.NewGuid().ToString()));

            Assert.True(result.Success);
            Assert.Empty(result.Cart.Lines);
            // The dropped line produces one system message, while Success stays true.
            Assert.Equal("One or more items were removed from your cart due to an unexpected issue", result.SystemMessages.Single().Message);
        }

        [Fact]
        public void LinesAreAddedUpdatedAndRemovedAndUnknownProductsAreSkipped()
        {
            var cart = AddLines(NewCart(), Line(Belt, 2), Line(Shoes, 1), Line("99999", 1));

            // belt 2 x 50 less the 10 % "Belt week", shoes 90, tax 8 %; the product unknown to the catalog is not sent
            Assert.Equal(new[] { Belt, Shoes }, cart.Lines.Select(l => l.Product.ProductId));
            // Worked total: the belt is 2 x 50 = 100, less 10 % is 90. Adding the shoes at 90
            // gives 180, and 8 % tax makes 194.40.
            Assert.Equal(194.40m, cart.Total.Amount);
            Assert.Equal("Belt week", LineOf(cart, Belt).Properties["OfferNames"]);
            Assert.Equal("81111", LineOf(cart, Belt).Properties["ItemId"]);
            Assert.Equal("Brown leather belt", LineOf(cart, Belt).Product.ProductName);
            Assert.Equal(cart.ExternalId, Carts.LoadCart(new LoadCartRequest("Storefront", cart.ExternalId, cart.UserId)).Cart.ExternalId);

            var belt = LineOf(cart, Belt);
            belt.Quantity = 1;
            cart = Carts.UpdateCartLines(new UpdateCartLinesRequest(cart, new[] { belt })).Cart;
            // With one belt: 45 + 90 = 135, and 8 % tax makes 145.80.
            Assert.Equal(145.80m, cart.Total.Amount);

            cart = Carts.RemoveCartLines(new RemoveCartLinesRequest(cart, new[] { LineOf(cart, Shoes) })).Cart;
            // Only the belt is left: 45 plus 8 % tax is 48.60.
            Assert.Equal(48.60m, cart.Total.Amount);
            Assert.Equal(Belt, cart.Lines.Single().Product.ProductId);
        }

        [Fact]
        public void AFailedCallKeepsTheRequestCartWithItsBasketErrors()
        {
            var cart = NewCart();

            var result = Carts.RemoveCartLines(new RemoveCartLinesRequest(cart, new[] { new CommerceCartLine { ExternalCartLineId = "L-1" } }));

            Assert.False(result.Success);
            Assert.Equal("Cart not found.", result.SystemMessages.Single().Message);
            // On failure the result carries the request's own cart instance, not a cart rebuilt
            // from the service.
            Assert.Same(cart, result.Cart);
            // The errors are stored as a sequence of strings, with the same text as the system
            // messages.
            Assert.Equal(new[] { "Cart not found." }, (IEnumerable<string>)cart.Properties["_Basket_Errors"]);
        }

        [Fact]
        public void AnAnonymousCartMergesIntoTheSignedInCustomersCart()
        {
            var customer = NewCustomer(this.host);
            var anonymous = AddLines(NewCart(), Line(Belt, 1));

            SignedIn(() =>
            {
                var result = Carts.MergeCart(new MergeCartRequest(anonymous, NewCart(customer)));

                Assert.True(result.Success);
                Assert.Equal(Belt, result.Cart.Lines.Single().Product.ProductId);
                Assert.Equal(customer, result.Cart.UserId);
            });
            // Outside SignedIn the same merge fails. By this point the anonymous cart has also
            // been merged once, so this line alone does not show which of the two causes the
            // failure.
            Assert.False(Carts.MergeCart(new MergeCartRequest(anonymous, NewCart(customer))).Success);
        }

        [Fact]
        public void PromotionCodesAreAddedAndRemovedAndAnUnknownCodeIsABasketError()
        {
            var cart = AddLines(NewCart(), Line(Shoes, 1));

            var added = Carts.AddPromoCode(new AddPromoCodeRequest(cart, "SPRING20")).Cart;
            // SPRING20 lowers the total from 97.20 (90 plus 8 %) to 77.76. That is 72 plus 8 %, so
            // 18 came off the shoes before tax.
            Assert.Equal(77.76m, added.Total.Amount);
            Assert.Equal("SPRING20", added.Adjustments.Single().Description);

            var removed = Carts.RemovePromoCode(new RemovePromoCodeRequest(added, "SPRING20")).Cart;
            // Removing the code restores 90 plus 8 % tax.
            Assert.Equal(97.20m, removed.Total.Amount);
            Assert.Empty(removed.Adjustments);

            var unknown = Carts.AddPromoCode(new AddPromoCodeRequest(removed, "NOPE"));
            Assert.False(unknown.Success);
            // The unknown code fails the call and leaves its messages in the returned cart's
            // _Basket_Errors.
            Assert.NotNull(unknown.Cart.Properties["_Basket_Errors"]);
        }

        [Fact]
        public void DeliveryIsChosenForTheOrderOrLineByLineAndTheShippingAddressIsSet()
        {
            var cart = AddLines(NewCart(), Line(Belt, 1), Line(Shoes, 1));
            var home = new CommerceParty { ExternalId = "1", PartyId = "1", Name = "Shipping", Address1 = "1 Main Street", City = "Redmond", State = "WA", ZipPostalCode = "98052", Country = "USA" };
            cart.Parties = new List<Party> { home }.AsReadOnly();
            // PartyID "1" ties this shipping choice to the party with ExternalId "1" set just
            // above.
            var ground = new CommerceShippingInfo { ShippingMethodID = "11", ShippingMethodName = "Standard ground", PartyID = "1", ShippingOptionType = ShippingOptionType.ShipToAddress };

            var order = Carts.AddShippingInfo(new AddShippingInformationRequest(cart, new List<ShippingInfo> { ground }, ShippingOptionType.ShipToAddress));
            Assert.True(order.Success);
            Assert.Equal("Standard ground", ((CommerceShippingInfo)order.ShippingInfo.Single()).ShippingMethodName);
            Assert.Equal("Redmond", order.Cart.Parties.Single().City);

            // Each per-line choice names one line id from the cart returned by the first call, and
            // every choice names the same party. The belt gets method 21 and the other line gets
            // method 11.
            var lines = order.Cart.Lines.Select(l => (ShippingInfo)new CommerceShippingInfo { ShippingMethodID = l.Product.ProductId == Belt ? "21" : "11", PartyID = "1", LineIDs = new[] { l.ExternalCartLineId }, ShippingOptionType = ShippingOptionType.ShipToAddress }).ToList();
            cart = order.Cart;
            // The parties are set again on the returned cart so that party "1", which every
            // per-line choice names, is on the cart that is sent.
            cart.Parties = new List<Party> { home }.AsReadOnly();
            var byLine = Carts.AddShippingInfo(new AddShippingInformationRequest(cart, lines, ShippingOptionType.DeliverItemsIndividually)).Cart;
            // The chosen per-line method ends up in the line's ShippingMethodId property.
            Assert.Equal("21", ((CommerceCartLine)LineOf(byLine, Belt)).Properties["ShippingMethodId"]);

            // Same ExternalId "1" but no PartyId. The result still holds a single party, now in
            // Seattle, so the party was replaced rather than added.
            var moved = new CommerceParty { ExternalId = "1", Name = "Shipping", Address1 = "400 Pine Street", City = "Seattle", State = "WA", ZipPostalCode = "98101", Country = "USA" };
            var updated = Carts.UpdateParties(new UpdatePartiesRequest(byLine, new List<Party> { moved }));
            Assert.True(updated.Success);
            Assert.Equal("Seattle", updated.Cart.Parties.Single().City);
        }
    }
}
