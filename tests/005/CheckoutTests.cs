/*
 * Exercises checkout through the order, payment and shipping providers. The tests cover country
 * and state lists, payment methods and options, shipping options and methods, submitting and
 * reading back orders, and the contact report that reloads an order. Like the cart tests, this
 * class joins the TransactionService collection, connects the shared host before each test, and
 * builds carts with NewCart, AddLines and Line. Payable makes a cart ready to submit by attaching
 * a billing party and a card payment. The tests pay the full cart total for orders that go through
 * and 10 for the order that is refused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.Outcome.Model;
using Sitecore.Analytics.Tracking;
using Sitecore.Cintel.Reporting;
using Sitecore.Commerce.OutcomeData;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Shipping;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Payments;
using Sitecore.Commerce.Entities.Shipping;
using Sitecore.Commerce.Services.Orders;
using Sitecore.Commerce.Services.Payments;
using Sitecore.Commerce.Services.Shipping;
using Sitecore.Configuration;
using Sitecore.Data;
using Tests.TransactionService;
using Xunit;
using static Tests.Storefront.Storefront;
using PaymentOptionsRequest = Sitecore.Commerce.Connect.DynamicsRetail.Services.Payments.GetPaymentOptionsRequest;
using SubmitRequest = Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders.SubmitVisitorOrderRequest;

namespace Tests.Storefront
{
    /// <summary>
    /// Part 005's checkout jobs (countries and states, payment, shipping, orders) through the framework's providers
    /// and 005's pipelines, against part 008 served on loopback.
    /// </summary>
    [Collection("TransactionService")]
    public class CheckoutTests
    {
        private readonly TransactionServiceHost host;

        public CheckoutTests(TransactionServiceHost host)
        {
            this.host = host;
            Connect(host);
        }

        /// <summary>
        /// Resolved from Sitecore configuration on every access. Passing true makes a missing entry
        /// throw instead of returning null.
        /// </summary>
        private static PaymentServiceProvider Payments => (PaymentServiceProvider)Factory.CreateObject("paymentServiceProvider", true);

        private static ShippingServiceProvider Shipping => (ShippingServiceProvider)Factory.CreateObject("shippingServiceProvider", true);

        private static Cart Payable(Cart cart, decimal amount)
        {
            // The payment's PartyID "billing" refers to this party's ExternalId.
            cart.Parties = new List<Party> { new CommerceParty { ExternalId = "billing", Name = "Ann Lee", Address1 = "1 Main Street", City = "Redmond", State = "WA", ZipPostalCode = "98052", Country = "USA" } }.AsReadOnly();
            // The amount is the only value the tests vary. Orders that succeed pass the cart
            // total, and the refused order passes less.
            cart.Payment = new List<PaymentInfo> { new CommerceCreditCardPaymentInfo { PartyID = "billing", PaymentMethodID = "VISA", CreditCardNumber = "4111111111111111", ExpirationMonth = 12, ExpirationYear = 2030, Amount = amount } }.AsReadOnly();
            // The same cart instance is changed and returned, so a later Assert.Same can compare
            // against it.
            return cart;
        }

        [Fact]
        public void CountriesStatesAndRegionsComeFromTheChannel()
        {
            Assert.Equal(new Dictionary<string, string> { { "USA", "United States" }, { "CAN", "Canada" } }, Orders.GetAvailableCountries(new GetAvailableCountriesRequest()).AvailableCountries);
            // The state keys are compared as an ordered sequence, so the order in which the
            // channel returns them matters.
            Assert.Equal(new[] { "WA", "OR", "CA" }, Orders.GetAvailableStates(new GetAvailableStatesRequest("USA")).AvailableStates.Keys);
            Assert.Equal("British Columbia", Orders.GetAvailableRegions(new GetAvailableRegionsRequest("CAN")).AvailableRegions["BC"]);
        }

        [Fact]
        public void PaymentMethodsAreTheCardTypesAndGiftCardsCannotPayForGiftCards()
        {
            // Each method is rendered as ExternalId:Description and compared in order.
            Assert.Equal(new[] { "VISA:Visa", "MC:MasterCard", "AMEX:American Express" }, Payments.GetPaymentMethods(new GetPaymentMethodsRequest("Storefront")).PaymentMethods.Select(m => m.ExternalId + ":" + m.Description));

            var shoes = AddLines(NewCart(), Line(Shoes, 1));
            var options = Payments.GetPaymentOptions(new PaymentOptionsRequest("Storefront", shoes)).PaymentOptions;
            Assert.Equal(new[] { "PayCard", "PayGiftCard", "PayLoyaltyCard" }, options.Select(o => o.PaymentOptionType.Name));

            var giftCard = AddLines(NewCart(), Line(GiftCard, 1));
            options = Payments.GetPaymentOptions(new PaymentOptionsRequest("Storefront", giftCard)).PaymentOptions;
            // With a gift card in the cart, PayGiftCard drops out and the other two options keep
            // their order.
            Assert.Equal(new[] { "PayCard", "PayLoyaltyCard" }, options.Select(o => o.PaymentOptionType.Name));
        }

        [Fact]
        public void ShippingOptionsAndTheMethodsOfAnOptionComeFromTheCart()
        {
            var cart = (CommerceCart)AddLines(NewCart(), Line(Belt, 1), Line(Shoes, 1));

            var options = Shipping.GetShippingOptions(new GetShippingOptionsRequest(cart));
            Assert.Equal(new[] { "ShipToAddress", "PickupFromStore", "DeliverItemsIndividually" }, options.ShippingOptions.Select(o => o.ShippingOptionType.Name));
            // There is one shipping preference per cart line, and the cart holds two lines: a belt
            // and shoes.
            Assert.Equal(2, options.LineShippingPreferences.Count);

            var all = Shipping.GetShippingMethods(new GetDeliveryMethodsRequest(new ShippingOption { ShippingOptionType = ShippingOptionType.ShipToAddress }));
            // With no party or cart given, four methods come back, and 12 is flagged as an email
            // shipping method.
            Assert.Equal(new[] { "11", "21", "12", "99" }, all.ShippingMethods.Select(m => m.ExternalId));
            Assert.Equal(true, all.ShippingMethods.Single(m => m.ExternalId == "12").Properties["IsEmailShippingMethod"]);

            var home = new CommerceParty { ExternalId = "1", Address1 = "1 Main Street", City = "Redmond", State = "WA", ZipPostalCode = "98052", Country = "USA" };
            var toHome = Shipping.GetShippingMethods(new GetDeliveryMethodsRequest(new ShippingOption { ShippingOptionType = ShippingOptionType.ShipToAddress }, home) { Cart = cart });
            // With the address and the cart attached, the list narrows to two methods.
            Assert.Equal(new[] { "Standard ground", "Express" }, toHome.ShippingMethods.Select(m => m.Description));

            var perLine = Shipping.GetShippingMethods(new GetDeliveryMethodsRequest(new ShippingOption { ShippingOptionType = ShippingOptionType.DeliverItemsIndividually }, home) { Cart = cart, Lines = cart.Lines.Cast<CommerceCartLine>().ToList() });
            // There is one entry per cart line, in the cart's line order, matched by
            // ExternalCartLineId.
            Assert.Equal(cart.Lines.Select(l => l.ExternalCartLineId), perLine.ShippingMethodsPerItem.Select(i => i.LineId));
        }

        [Fact]
        public void ASignedInCustomersOrderIsSubmittedListedAndReadBack()
        {
            var customer = NewCustomer(this.host);
            SignedIn(() =>
            {
                var cart = AddLines(NewCart(customer), Line(Belt, 2), Line(Shoes, 1));

                // 194.40 is the whole total: the belt 2 x 50 less 10 % is 90, plus shoes at 90
                // makes 180, and 8 % tax gives 194.40.
                var submitted = Orders.SubmitVisitorOrder(new SubmitRequest(Payable(cart, 194.40m), "ann@example.com"));
                Assert.True(submitted.Success);
                Assert.Equal("Created", submitted.Order.Status);
                Assert.Equal(194.40m, submitted.Order.Total.Amount);
                Assert.Equal(customer, submitted.Order.UserId);

                // The customer was just created, so exactly one order header is expected.
                var header = Orders.GetVisitorOrders(new GetVisitorOrdersRequest(customer, "Storefront")).OrderHeaders.Single();
                Assert.Equal(((CommerceOrder)submitted.Order).OrderID, header.OrderID);

                var order = Orders.GetVisitorOrder(new GetVisitorOrderRequest(header.OrderID, customer, "Storefront")).Order;
                // Quantities come back as uint, hence the 2u and 1u literals.
                Assert.Equal(new[] { 2u, 1u }, order.Lines.Select(l => l.Quantity));
                Assert.Equal(new[] { "Brown leather belt", "Running shoes" }, order.Lines.Select(l => l.Product.ProductName));
                Assert.Equal(194.40m, order.Total.Amount);
            });
        }

        [Fact]
        public void AnUnpaidOrderIsRefusedAndTheCartKeepsTheErrors()
        {
            var cart = AddLines(NewCart(), Line(Shoes, 1));

            // Paying 10 against a total of 97.20 leaves the order unpaid.
            var result = Orders.SubmitVisitorOrder(new SubmitRequest(Payable(cart, 10m), "ann@example.com"));

            Assert.False(result.Success);
            Assert.Null(result.Order);
            // The refused cart is the request's own instance, and it holds the same messages as
            // the result under _Basket_Errors.
            Assert.Same(cart, result.CartWithErrors);
            Assert.Equal(result.SystemMessages.Select(m => m.Message), (IEnumerable<string>)cart.Properties["_Basket_Errors"]);
            // Loading an order id that was never created fails.
            Assert.False(Orders.GetVisitorOrder(new GetVisitorOrderRequest("CN-none", cart.UserId, "Storefront")).Success);
        }
    
        [Fact]
        public void TheContactsLiveOrderDialogReloadsTheSubmittedOrder()
        {
            var cart = AddLines(NewCart(), Line(Shoes, 1));
            var order = (CommerceOrder)Orders.SubmitVisitorOrder(new SubmitRequest(Payable(cart, 97.20m), "ann@example.com")).Order;
            var contact = new Contact { ContactId = Guid.NewGuid(), Identifier = "ann" };
            // The contact goes into the store the report reads. The outcome's EntityId is built
            // from this contact's id, so the report run for the contact can find the outcome.
            ContactRepository.Contacts.Add(contact);
            var outcome = new ContactOutcome { Id = ID.NewID, DefinitionId = Sitecore.Commerce.Constants.KnownItemIds.ProductPurchaseOutcome, EntityId = new ID(contact.ContactId), DateTime = DateTime.UtcNow };
            // The order given to the outcome data has only OrderID and ShopName set. The formatted
            // total checked below therefore cannot come from this object.
            foreach (var value in new SubmittedOrderOutcomeData { Order = new Sitecore.Commerce.Entities.Orders.Order { OrderID = order.OrderID, ShopName = "Storefront" } }.GetOutcomeValues())
                outcome.CustomValues[value.Key] = value.Value;
            OutcomeManager.Outcomes.Add(outcome);

            // The outcome's id picks out the one order for the live cart-details report, which
            // yields a single row.
            var row = ProfileReports.Run(contact.ContactId, "commerce-cart-details-live", outcome.Id.ToString()).Table.Rows.Cast<DataRow>().Single();

            Assert.Equal(order.OrderID, row["OrderNumber"]);
            // The total is formatted as the currency code, a space, and the amount with two
            // decimals.
            Assert.Equal("USD 97.20", row["FormattedCartTotal"]);
        }
    }
}
