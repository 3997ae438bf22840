/*
 * Drives the served retail transaction service end to end through WCF clients from the shared
 * host, covering carts, merging, promotion codes, delivery, order placement, tenders, channel
 * data, customers and error reporting. All tests of the collection share one running service, so
 * state left by one test is still there for the next, and each test makes its own cart ids and
 * customer emails with NewId instead of reusing fixed ones. The static helpers and listing ids are
 * also imported by the loyalty, pricing and wish-list tests, so changing their shape changes both
 * classes. Expected amounts follow from the seeded belt at 50, shoes at 90 and 8 % tax.
 */
using System;
using System.Linq;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using Sitecore.Commerce.DynamicsRetail.TransactionService;
using Xunit;

namespace Tests.TransactionService
{
    /// <summary>
    /// Carts, checkout, orders, channel and customers through the served service (seed: App_Data/retail.json).
    /// </summary>
    [Collection("TransactionService")]
    public class CartCheckoutCustomerTests
    {
        /// <summary>
        /// Listing ids of the seeded belt and shoes; public so the other test class can reach them
        /// through its static import.
        /// </summary>
        public const long Belt = 22565421001, Shoes = 22565421002;
        /// <summary>
        /// Given by the collection fixture, so the same server and its stored carts, customers and
        /// orders serve every test in both classes.
        /// </summary>
        private readonly TransactionServiceHost host;

        public CartCheckoutCustomerTests(TransactionServiceHost host)
        {
            this.host = host;
        }

        /// <summary>
        /// Each access asks the host for a new channel to the same endpoint, so a test that uses
        /// the property several times opens several channels.
        /// </summary>
        private IExtendedShoppingCartService Carts => this.host.Client<IExtendedShoppingCartService>("ShoppingCartService");

        private IExtendedCheckoutService Checkout => this.host.Client<IExtendedCheckoutService>("CheckoutService");

        /// <summary>
        /// Builds a cart or wish-list line whose ProductDetails holds a small JSON text with the
        /// listing id, so a test can check that the service hands the text back unchanged; listing
        /// 7 gives {"ProductUrl":"/p/7"}.
        /// </summary>
        public static Listing Item(long listingId, int quantity)
        {
            return new Listing { ListingId = listingId, Quantity = quantity, ProductDetails = "{\"ProductUrl\":\"/p/" + listingId + "\"}" };
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, used both as cart ids and as the
        /// local part of emails so they do not collide with carts or customers left by other tests.
        /// </summary>
        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Only the street varies, so tests can tell two addresses apart by it while city, state
        /// and ZIP stay a combination the service accepts.
        /// </summary>
        public static Address Redmond(string street)
        {
            return new Address { Name = "K", Street = street, City = "Redmond", State = "WA", ZipCode = "98052", Country = "USA" };
        }

        /// <summary>
        /// Passes the email as the last argument too and keeps only the account number, which the
        /// cart, merge and order calls take as the customer id.
        /// </summary>
        public string NewCustomer()
        {
            var email = NewId() + "@example.com";
            return this.host.Client<IExtendedCustomerService>("CustomerService").CreateCustomerExtended(email, "Ann", "Lee", email).AccountNumber;
        }

        [Fact]
        public void CartLinesAreAddedUpdatedAndRemovedWithTotalsFromSeededPrices()
        {
            var id = NewId();
            var cart = this.Carts.AddItemsExtended(id, null, new[] { Item(Belt, 2), Item(Shoes, 1) }, ShoppingCartDataLevel.All).ShoppingCart;

            // belt 2 x 50 less 10 % "Belt week", shoes 90, tax 8 %
            Assert.Equal(194.40m, cart.TotalAmount);
            // The subtotal is taken before the discount: 2 x 50 + 90 = 190; taking 10 off the
            // belts gives 180, and 180 x 1.08 = 194.40.
            Assert.Equal("$190.00", cart.SubtotalWithCurrency);
            // The JSON built by Item comes back on the line untouched.
            Assert.Equal("{\"ProductUrl\":\"/p/" + Belt + "\"}", cart.Items[0].ProductDetails);
            Assert.Equal("Belt week", cart.Items[0].OfferNames);

            // Lines keep the order in which they were added, so index 0 is the belt and index 1
            // the shoes.
            var belt = cart.Items[0];
            belt.Quantity = 1;
            // The changed line is sent back with its LineId; one belt is 50 less 5, plus 90, so
            // 135 x 1.08 = 145.80.
            cart = this.Carts.UpdateItemsExtended(id, null, new[] { belt }, ShoppingCartDataLevel.All).ShoppingCart;
            Assert.Equal(145.80m, cart.TotalAmount);

            // Removal takes line ids, not product ids; dropping the shoes leaves 45 x 1.08 =
            // 48.60.
            cart = this.Carts.RemoveItemsExtended(id, null, new[] { cart.Items[1].LineId }, ShoppingCartDataLevel.All).ShoppingCart;
            Assert.Equal(48.60m, cart.TotalAmount);
            // Even the Minimal data level returns the lines, enough to see which product is left.
            Assert.Equal(Belt, this.Carts.GetShoppingCartExtended(id, null, ShoppingCartDataLevel.Minimal).ShoppingCart.Items.Single().ProductId);
        }

        [Fact]
        public void MergeMovesAnonymousLinesIntoTheCustomersCartOrHandsTheCartToTheCustomer()
        {
            var customer = this.NewCustomer();
            var customerCart = NewId();
            // The customer needs a cart of their own before the merge, or the anonymous cart would
            // be handed over instead.
            this.Carts.AddItemsExtended(customerCart, customer, new[] { Item(Shoes, 1) }, ShoppingCartDataLevel.Minimal);
            var anonymous = NewId();
            this.Carts.AddItemsExtended(anonymous, null, new[] { Item(Belt, 1) }, ShoppingCartDataLevel.Minimal);

            var merged = this.Carts.MergeCarts(anonymous, customer, ShoppingCartDataLevel.All).ShoppingCart;

            // The merge returns the customer's existing cart, not the anonymous one.
            Assert.Equal(customerCart, merged.CartId);
            // The customer's lines come first and the anonymous lines are appended after them.
            Assert.Equal(new[] { Shoes, Belt }, merged.Items.Select(i => i.ProductId));
            // The anonymous cart can still be read by its id but has no lines left.
            Assert.Empty(this.Carts.GetShoppingCartExtended(anonymous, null, ShoppingCartDataLevel.All).ShoppingCart.Items);
            // When a customer is given, the lookup returns that customer's cart whatever cart id
            // is passed, here "any".
            Assert.Equal(customerCart, this.Carts.GetShoppingCartExtended("any", customer, ShoppingCartDataLevel.All).ShoppingCart.CartId);

            // A customer without a cart gets the anonymous cart itself, and keeps its lines; an empty one merges nothing.
            var newcomer = this.NewCustomer();
            // The assignment inside the argument reuses the variable for a fresh anonymous cart;
            // its line id is kept so the cart can be emptied on the next line.
            var line = this.Carts.AddItemsExtended(anonymous = NewId(), null, new[] { Item(Belt, 1) }, ShoppingCartDataLevel.Minimal).ShoppingCart.Items[0].LineId;
            this.Carts.RemoveItemsExtended(anonymous, null, new[] { line }, ShoppingCartDataLevel.Minimal);
            var empty = this.Carts.MergeCarts(anonymous, newcomer, ShoppingCartDataLevel.All);
            Assert.Empty(empty.Errors);
            // Merging a cart without lines is not an error: Errors is empty and no cart comes
            // back.
            Assert.Null(empty.ShoppingCart);
            this.Carts.AddItemsExtended(anonymous, null, new[] { Item(Belt, 1) }, ShoppingCartDataLevel.Minimal);
            // Once it has a line, the whole cart goes to the customer and keeps its own id.
            Assert.Equal(anonymous, this.Carts.MergeCarts(anonymous, newcomer, ShoppingCartDataLevel.All).ShoppingCart.CartId);
            // The same cart is now found under the new customer with its one line.
            Assert.Single(this.Carts.GetShoppingCartExtended(anonymous, newcomer, ShoppingCartDataLevel.All).ShoppingCart.Items);
        }

        [Fact]
        public void PromotionCodeDiscountsTheCartUntilRemoved()
        {
            var id = NewId();
            this.Carts.AddItemsExtended(id, null, new[] { Item(Shoes, 1) }, ShoppingCartDataLevel.Minimal);

            var cart = this.Carts.AddOrRemovePromotionCodeExtended(id, null, "SPRING20", true, ShoppingCartDataLevel.Extended).ShoppingCart;
            // The code takes 20 % off the shoes: 90 x 0.20 = 18.
            Assert.Equal(18m, cart.DiscountAmount);
            Assert.Equal(new[] { "SPRING20" }, cart.DiscountCodes);
            Assert.Equal(new[] { "Spring code" }, this.Carts.GetPromotionsExtended(id, null, ShoppingCartDataLevel.Extended).ShoppingCart.PromotionLines);

            // Removal succeeds with the code in lower case, so codes are matched without regard to
            // case.
            Assert.Equal(0m, this.Carts.AddOrRemovePromotionCodeExtended(id, null, "spring20", false, ShoppingCartDataLevel.Extended).ShoppingCart.DiscountAmount);
            var unknown = this.Carts.AddOrRemovePromotionCodeExtended(id, null, "NOPE", true, ShoppingCartDataLevel.Extended);
            // An unknown code is reported as an error rather than ignored.
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound", unknown.Errors.Single().ErrorCode);
        }

        [Fact]
        public void DeliveryOptionsPreferencesAndAddressesGoOnTheCartAndItsLines()
        {
            var id = NewId();
            // Line ids in cart order, belt then shoes, for the per-line calls below.
            var lines = this.Carts.AddItemsExtended(id, null, new[] { Item(Belt, 1), Item(Shoes, 1) }, ShoppingCartDataLevel.Minimal).ShoppingCart.Items.Select(i => i.LineId).ToArray();

            var info = this.Checkout.GetDeliveryOptionsInfoExtended();
            // Four modes in this order; 12 and 99 are also the email and pickup modes reported
            // below.
            Assert.Equal(new[] { "11", "21", "12", "99" }, info.DeliveryOptions.Select(o => o.Id));
            Assert.Equal("12", info.EmailDeliveryModeCode);
            Assert.Equal("99", info.PickupDeliveryModeCode);
            Assert.Contains(DeliveryPreferenceType.DeliverItemsIndividually, this.Checkout.GetDeliveryPreferencesExtended(id).CartDeliveryPreferences.HeaderDeliveryPreferenceTypes);
            // Shipping to an address offers only 11 and 21, leaving out the email and pickup
            // modes.
            Assert.Equal(new[] { "11", "21" }, this.Checkout.GetOrderDeliveryOptionsForShippingExtended(id, null, Redmond("1 Way")).DeliveryOptions.Select(o => o.Id));
            var perLine = this.Checkout.GetLineDeliveryOptionsForShippingExtended(id, null, lines.Select(l => new SelectedLineShippingInfo { LineId = l, ShipToAddress = Redmond("1 Way") }).ToArray());
            // One entry comes back per requested line, in request order.
            Assert.Equal(lines, perLine.LineDeliveryOptions.Select(o => o.LineId));

            var cart = this.Checkout.SetOrderDeliveryOptionExtended(id, null, new SelectedDeliveryOption { DeliveryModeId = "21", CustomAddress = Redmond("1 Way") }, ShoppingCartDataLevel.All).ShoppingCart;
            // Choosing mode 21 puts its description on the cart.
            Assert.Equal("Express", cart.DeliveryModeDescription);
            cart = this.Checkout.UpdateOrderShippingAddress(id, null, Redmond("2 Way"), ShoppingCartDataLevel.All).ShoppingCart;
            // Changing only the address keeps the mode chosen before.
            Assert.Equal("21", cart.DeliveryModeId);
            Assert.Equal("2 Way", cart.ShippingAddress.Street);
            // Switches the header mode to 11, which the belt line still shows after the pickup is
            // set.
            Assert.Equal("11", this.Checkout.UpdateOrderShippingMethod(id, null, new SelectedDeliveryOption { DeliveryModeId = "11" }, ShoppingCartDataLevel.All).ShoppingCart.DeliveryModeId);

            var pickup = new SelectedLineDeliveryOption { LineId = lines[1], DeliveryModeId = "99", StoreAddress = new StoreProductAvailability { StoreId = "S002", City = "Redmond", State = "WA", ZipCode = "98052", Country = "USA" } };
            cart = this.Checkout.SetLineDeliveryOptionsExtended(id, null, new[] { pickup }, ShoppingCartDataLevel.All).ShoppingCart;
            // Once a line has its own delivery, the header mode and shipping address are cleared,
            // while the belt keeps 11 and the shoes get pickup mode 99.
            Assert.Null(cart.DeliveryModeId);
            Assert.Null(cart.ShippingAddress);
            Assert.Equal(new[] { "11", "99" }, cart.Items.Select(i => i.DeliveryModeId));
        }

        [Fact]
        public void PlacingTheOrderEmptiesTheCartAndTheOrderIsFoundByConfirmationIdAndCustomer()
        {
            var customer = this.NewCustomer();
            var id = NewId();
            // The tender amount is read from the cart so it matches the total exactly; one belt is
            // 45 x 1.08 = 48.60.
            var total = this.Carts.AddItemsExtended(id, customer, new[] { Item(Belt, 1) }, ShoppingCartDataLevel.Minimal).ShoppingCart.TotalAmount;
            var card = new TenderDataLine { Amount = total, PaymentCard = new Payment { CardNumber = "4111111111111111", CardType = "VISA" } };

            // The email is passed separately from the one the customer was created with.
            var placed = this.Checkout.CreateOrderExtended(id, customer, new[] { card }, "ann@example.com");

            Assert.Empty(placed.Errors);
            // The returned order number is the sales order's confirmation id, the key used for the
            // lookup below.
            Assert.Equal(placed.OrderNumber, placed.SalesOrder.ConfirmationId);
            Assert.Equal("$48.60", placed.SalesOrder.TotalAmountWithCurrency);
            Assert.Equal(Belt, placed.SalesOrder.Items.Single().ProductId);
            // The cart id still resolves after the order, but without lines.
            Assert.Empty(this.Carts.GetShoppingCartExtended(id, null, ShoppingCartDataLevel.Minimal).ShoppingCart.Items);
            var orders = this.host.Client<IExtendedOrderService>("OrderService");
            Assert.Equal(placed.SalesOrder.SalesId, orders.GetCommittedSalesOrderByConfirmationIdExtended(placed.OrderNumber, true).SalesOrder.SalesId);
            // A single order is expected because the customer was created in this test.
            Assert.Equal(placed.OrderNumber, orders.GetSalesOrdersByCustomerExtended(customer, false).SalesOrders.Single().ConfirmationId);
        }

        [Fact]
        public void TendersMustPayTheTotalExactly()
        {
            var id = NewId();
            this.Carts.AddItemsExtended(id, null, new[] { Item(Shoes, 1) }, ShoppingCartDataLevel.Minimal);

            // Pays 1 against 97.20 due (90 x 1.08), which fails on the amount.
            var shortPaid = this.Checkout.CreateOrderExtended(id, null, new[] { new TenderDataLine { Amount = 1m, PaymentCard = new Payment { CardNumber = "4111" } } }, "a@example.com");
            // The exact amount without a card fails later, at authorization.
            var noCard = this.Checkout.CreateOrderExtended(id, null, new[] { new TenderDataLine { Amount = 97.20m } }, "a@example.com");

            Assert.Equal("The amount due must be paid before checkout.", shortPaid.Errors.Single().ErrorMessage);
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_UnableToAuthorizePayment", noCard.Errors.Single().ErrorCode);
            // Neither failed attempt takes the lines out of the cart.
            Assert.Single(this.Carts.GetShoppingCartExtended(id, null, ShoppingCartDataLevel.Minimal).ShoppingCart.Items);
        }

        [Fact]
        public void ChannelReportsTenderTypesGiftCardItemCountriesStatesCardTypesAndGiftCards()
        {
            // The same .svc file is reached through the extended and the plain contract; Client
            // appends the interface name, so each contract has its own address.
            var tenders = this.host.Client<IExtendedChannelService>("ChannelService").GetChannelTenderTypesExtended();
            var channel = this.host.Client<IChannelService>("ChannelService");
            var checkout = this.host.Client<ICheckoutService>("CheckoutService");

            Assert.Equal("GC0001", tenders.GiftCardItemId);
            Assert.True(tenders.HasCreditCardPayment && tenders.HasGiftCardPayment && tenders.HasLoyaltyCardPayment);
            Assert.Equal(new[] { "USA", "CAN" }, channel.GetChannelCountryRegionInfo().Countries.Select(c => c.CountryCode));
            Assert.Equal(new[] { "WA", "OR", "CA" }, channel.GetStateProvinceInfo("USA").StateProvinces.Select(s => s.StateId));
            // An empty country code gives an argument error naming the parameter.
            Assert.Contains("countryCode", channel.GetStateProvinceInfo(string.Empty).Errors.Single().ErrorMessage);
            Assert.Equal(new[] { "VISA", "MC", "AMEX" }, checkout.GetPaymentCardTypes().CardTypes.Select(c => c.Id));
            Assert.Equal(100m, checkout.GetGiftCardInformation("GC-1001").GiftCardInformation.Balance);
            // An unknown gift card gives no error but reports that no information is available.
            Assert.False(checkout.GetGiftCardInformation("GC-0").GiftCardInformation.IsInfoAvailable);
        }

        [Fact]
        public void CustomerIsCreatedOnceByEmailReadUpdatedAndGetsAddresses()
        {
            var customers = this.host.Client<IExtendedCustomerService>("CustomerService");
            var email = NewId() + "@example.com";
            var account = customers.CreateCustomerExtended(email, string.Empty, string.Empty, "user1").AccountNumber;

            // A second creation with the same email returns the same account instead of a new one,
            // despite the different last argument.
            Assert.Equal(account, customers.CreateCustomerExtended(email, string.Empty, string.Empty, "user2").AccountNumber);
            // A new customer already lists one address, with RecordId 0.
            Assert.Equal(0, customers.GetAddressesExtended(account).Addresses.Single().RecordId);
            var customer = customers.GetCustomerExtended(account).Customer;
            Assert.Equal(email, customer.Email);

            customers.UpdateAddressesExtended(account, new[] { Redmond("3 Way") });
            var address = customers.GetAddressesExtended(account).Addresses.Single();
            // Saving an address gives it a non-zero RecordId.
            Assert.NotEqual(0, address.RecordId);
            address.Deactivate = true;
            customers.UpdateAddressesExtended(account, new[] { address });
            // Deactivating it leaves a single address with RecordId 0 again.
            Assert.Equal(0, customers.GetAddressesExtended(account).Addresses.Single().RecordId);

            customer.FirstName = "Anna";
            // The plain contract accepts the customer object read through the extended one.
            Assert.Empty(this.host.Client<ICustomerService>("CustomerService").UpdateCustomer(customer).Errors);
            Assert.Equal("Anna", customers.GetCustomerExtended(account).Customer.FirstName);
            // Creating by email for an unknown email fails instead of creating a customer.
            Assert.Equal("Customer_Not_Found", customers.CreateCustomerByEmailExtended("nobody@example.com", "token").Errors.Single().ErrorCode);
        }

        [Fact]
        public void MissingArgumentsBecomeResponseErrorsAndNoCallIsMade()
        {
            // Both the null cart id and the empty listing array are reported, in parameter order,
            // and no cart comes back.
            var add = this.Carts.AddItemsExtended(null, null, new Listing[0], ShoppingCartDataLevel.All);
            var order = this.Checkout.CreateOrderExtended(string.Empty, null, null, null);
            var addresses = this.host.Client<IExtendedCustomerService>("CustomerService").GetAddressesExtended("unknown");

            Assert.Equal(2, add.Errors.Count);
            Assert.Contains("shoppingCartId", add.Errors[0].ErrorMessage);
            Assert.Contains("listings", add.Errors[1].ErrorMessage);
            Assert.Null(add.ShoppingCart);
            // Three of the four arguments are reported.
            Assert.Equal(3, order.Errors.Count);
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound", addresses.Errors.Single().ErrorCode);
            // Even with the error the response still carries one address.
            Assert.Single(addresses.Addresses);
        }

        [Fact]
        public void RuntimeErrorsComeBackWithTheMessageOfTheirResource()
        {
            // Listing 1 is not among the seeded listings.
            var unknownProduct = this.Carts.AddItemsExtended(NewId(), null, new[] { Item(1, 1) }, ShoppingCartDataLevel.All);
            var unknownCart = this.Carts.GetShoppingCartExtended("no-such-cart", null, ShoppingCartDataLevel.All);

            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_UnableToFindListing", unknownProduct.Errors.Single().ErrorCode);
            Assert.Equal("Unable to find listing.", unknownProduct.Errors.Single().ErrorMessage);
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_CartNotFound", unknownCart.Errors.Single().ErrorCode);
            Assert.Equal("Cart not found.", unknownCart.Errors.Single().ErrorMessage);
        }

        [Fact]
        public void InvalidShippingAddressIsReportedPerFieldWithDistinctMessages()
        {
            var id = NewId();
            this.Carts.AddItemsExtended(id, null, new[] { Item(Belt, 1) }, ShoppingCartDataLevel.Minimal);

            // The address has only a state and a country, and state XX is not one the service
            // knows.
            var response = this.Checkout.SetOrderDeliveryOptionExtended(id, null, new SelectedDeliveryOption { DeliveryModeId = "11", CustomAddress = new Address { State = "XX", Country = "USA" } }, ShoppingCartDataLevel.All);

            // One error per field, in state, city, ZIP order, each with its own code and message.
            Assert.Equal(
                new[] { "Microsoft_Dynamics_Commerce_Runtime_InvalidState", "Microsoft_Dynamics_Commerce_Runtime_InvalidCity", "Microsoft_Dynamics_Commerce_Runtime_InvalidZipCode" },
                response.Errors.Select(e => e.ErrorCode));
            Assert.Equal(new[] { "Invalid state.", "Invalid city.", "Invalid zip code." }, response.Errors.Select(e => e.ErrorMessage));
        }
    }
}
