/*
 * Tests the commerce reports of a customer profile. Each test records outcomes and visit events
 * for one contact, runs a named view through ProfileReports.Run with an optional entity id, and
 * compares the rows it gets. The helpers build the test data: Outcome adds to
 * OutcomeManager.Outcomes, Visit adds to the interactions of DataAdapterManager.Provider, and
 * Event stamps each page event at a minute past a fixed base time. All data must be recorded
 * before a view is run. The expectations show EUR amounts at twice their value once reported in
 * USD.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;
using Sitecore.Analytics.Data;
using Sitecore.Analytics.Data.DataAccess;
using Sitecore.Analytics.Model;
using Sitecore.Analytics.Outcome.Model;
using Sitecore.Analytics.Tracking;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Commerce.ExperienceProfile;
using Sitecore.Commerce.OutcomeData;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Commerce.Services.Orders;
using Sitecore.Cintel.Reporting;
using Sitecore.Data;
using Xunit;
using Events = Sitecore.Commerce.Constants.KnownPageEventIds;
using Outcomes = Sitecore.Commerce.Constants.KnownItemIds;

namespace Tests.Profile
{
    /// <summary>
    /// Answers the visitor order and cart pipelines for user jdoe as the back office would, with the status "Reloaded"
    /// and the e-mail made of the user id the request carries; the pipeline's own processors (part 005's) then do not run.
    /// </summary>
    public class AnswerOrderAndCart
    {
        public void Process(ServicePipelineArgs args)
        {
            var order = args.Request as GetVisitorOrderRequest;
            // The cast assumes the result of an order request is a VisitorOrderResult; another
            // result type would throw here.
            if (order != null && order.CustomerId == "jdoe")
                ((VisitorOrderResult)args.Result).Order = new Order { OrderID = order.OrderID, Status = "Reloaded", Email = order.CustomerId + "@example.com" };
            var cart = args.Request as LoadCartRequest;
            if (cart != null && cart.UserId == "jdoe")
                ((CartResult)args.Result).Cart = new Cart { ExternalId = cart.CartId, Status = "Reloaded", Email = cart.UserId + "@example.com" };
            // Aborting keeps the pipeline's later processors from replacing the answer just set.
            // For requests it does not answer, the pipeline runs on as usual.
            if (order?.CustomerId == "jdoe" || cart?.UserId == "jdoe")
                args.AbortPipeline();
        }
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own contact Guid. The
    /// static stores it writes to are only added to and never cleared, so data from earlier tests
    /// stays in them.
    /// </summary>
    public class ProfileReportTests
    {
        /// <summary>
        /// A fixed base time, so that expected dates can be written as offsets from it.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 1, 10, 0, 0);

        private readonly Guid contact = Guid.NewGuid();

        public ProfileReportTests()
        {
            // Registers the contact under the identifier jdoe, which the live detail views use to
            // reload data through AnswerOrderAndCart.
            ContactRepository.Contacts.Add(new Contact { ContactId = this.contact, Identifier = "jdoe" });
        }

        /// <summary>
        /// Wraps the items in a read-only collection, the type the entity properties take.
        /// </summary>
        private static ReadOnlyCollection<T> Many<T>(params T[] items)
        {
            return Array.AsReadOnly(items);
        }

        private static CartLine Line(string productId, uint quantity, string name = null, decimal price = 0, uint number = 1)
        {
            // The external line id is "L" plus the line number, which is how party LineIDs refer
            // to lines in StoredOrder.
            return new CartLine { Quantity = quantity, ExternalCartLineId = "L" + number, LineNumber = number, Product = new CartProduct { ProductId = productId, ProductName = name, Price = new Price { Amount = price } } };
        }

        private static PageEventData Event(ID definitionId, BaseAnalyticsData payload, int minute)
        {
            // Builds the page event with the aggregation tests' helper, then sets its time so
            // recency and frequency can be checked.
            var pageEvent = Tests.Analytics.AggregationTests.Event(definitionId, payload);
            pageEvent.DateTime = Day.AddMinutes(minute);
            return pageEvent;
        }

        private static OrderGoalAnalyticsData Ordered(string currency, decimal total, params CartLine[] lines)
        {
            // Puts the total on both the goal data and its order; only the goal data's total
            // carries the currency.
            return new OrderGoalAnalyticsData { Total = new Total { Amount = total, CurrencyCode = currency }, Order = new Order { CurrencyCode = currency, Total = new Total { Amount = total }, Lines = Many(lines) } };
        }

        private static CartLinesAnalyticsData CartLines(params CartLineAnalyticsData[] lines)
        {
            // Every cart built here holds one EUR line for P-2 named "Road Racer". A changed line
            // without a name, such as p-2 in the cart operations test, expects that name in its
            // row.
            var data = new CartLinesAnalyticsData { Cart = new Cart { CurrencyCode = "EUR", Lines = Many(Line("P-2", 1, "Road Racer")) } };
            data.CartLines.AddRange(lines);
            return data;
        }

        private void Visit(params PageEventData[] events)
        {
            // Each call is one interaction of the contact, with a single page holding the given
            // events in order.
            DataAdapterManager.Provider.Interactions.Add(new VisitData { ContactId = this.contact, Pages = { new PageData { PageEvents = events.ToList() } } });
        }

        private string Outcome(ID definitionId, int day, BaseOutcomeData data)
        {
            // The outcome is dated whole days after Day, and its values are copied into
            // CustomValues, where the views read them. The returned id selects that outcome in the
            // detail views.
            var outcome = new ContactOutcome { Id = ID.NewID, DefinitionId = definitionId, EntityId = new ID(this.contact), DateTime = Day.AddDays(day) };
            foreach (var value in data.GetOutcomeValues())
                outcome.CustomValues[value.Key] = value.Value;
            OutcomeManager.Outcomes.Add(outcome);
            return outcome.Id.ToString();
        }

        /// <summary>
        /// The view's rows as runs the host's report, each the chosen columns joined by "; ".
        /// </summary>
        private string[] Rows(string view, string entityId, params string[] columns)
        {
            var table = ProfileReports.Run(this.contact, view, entityId).Table;
            // Each row becomes its chosen columns in the given order, joined by "; ", so a missing
            // value shows as nothing between separators.
            return table.Rows.Cast<DataRow>().Select(r => string.Join("; ", columns.Select(c => r[c]))).ToArray();
        }

        private Order StoredOrder()
        {
            // A USD order with 50 total and 3 tax, a 5 shipping charge and a 2 allowance. The
            // expected subtotal of 44.0 equals 50 − 3 − 5 + 2. The buyer's party id "ship" differs
            // in case from the party "SHIP", and the payment's line id "l1" differs in case from
            // "L1".
            return new Order
            {
                OrderID = "O-1", ShopName = "Storefront", CurrencyCode = "USD", Status = "Submitted",
                Total = new Total { Amount = 50m, TaxTotal = new TaxTotal { Amount = 3m } },
                Adjustments = Many(new CartAdjustment { LineNumber = 1, IsCharge = true, Description = "shipping", Amount = 5m }, new CartAdjustment { LineNumber = 2, Description = "Discount", Percentage = 0.25f, Amount = 2m }),
                Lines = Many(Line("P-1", 2, "Trail Runner"), Line("P-2", 1, number: 2)),
                Parties = Many(new Party { PartyId = "SHIP", City = "Springfield" }, new Party { PartyId = "BILL", Company = "Doe Trading" }),
                BuyerCustomerParty = new CartParty { PartyID = "ship", Name = "Jane Doe" },
                AccountingCustomerParty = new CartParty { PartyID = "BILL" },
                Shipping = Many(new ShippingInfo { PartyID = "SHIP", LineIDs = Many("L2", "L9") }),
                Payment = Many(new PaymentInfo { PartyID = "SHIP" }, new PaymentInfo { PartyID = "BILL", LineIDs = Many("l1") }),
            };
        }

        [Fact]
        public void OrderAndCartListsShowEachOutcomeOfTheirKindWithTotalsInTheReportingCurrency()
        {
            this.Outcome(Outcomes.ProductPurchaseOutcome, 0, new SubmittedOrderOutcomeData { Order = new Order { OrderID = "O-1", ShopName = "Storefront", CurrencyCode = "EUR", Total = new Total { Amount = 10.25m }, Lines = Many(Line("P-1", 2), Line("P-2", 1)) } });
            this.Outcome(Outcomes.AbandonedCartOutcome, 1, new AbandonedCartOutcomeData { Cart = new Cart { ShopName = "Outlet", Total = new Total { Amount = 4m, CurrencyCode = "EUR" }, Lines = Many(Line("P-3", 4)) } });
            // Outcomes lacking the view's configured value keys are left out, not read as empty values.
            this.Outcome(Outcomes.ProductPurchaseOutcome, 2, new SubmittedOrderOutcomeData());
            this.Outcome(Outcomes.AbandonedCartOutcome, 2, new AbandonedCartOutcomeData());

            // Worked out: 10.25 EUR is shown as 20.50 USD, 2 lines hold 3 products, and the total
            // appears both as amount|currency and in its formatted form.
            Assert.Equal(new[] { "O-1; Storefront; 2; 3; 20.50|USD; USD 20.50" }, this.Rows("commerce-orders", null, "OrderNumber", "ShopName", "NumberOfLines", "NumberOfProducts", "OrderTotal", "FormattedOrderTotal"));
            // 4 EUR in the abandoned cart is shown as 8.0 USD over 1 line of 4 products.
            Assert.Equal(new[] { "Outlet; 1; 4; 8.0|USD; USD 8.00" }, this.Rows("commerce-abandoned-carts", null, "ShopName", "NumberOfLines", "NumberOfProducts", "CartTotal", "FormattedCartTotal"));
        }

        [Fact]
        public void DetailDialogOfAStoredOrderShowsTotalsLinesAdjustmentsAndParties()
        {
            var order = this.Outcome(Outcomes.ProductPurchaseOutcome, 0, new SubmittedOrderOutcomeData { Order = this.StoredOrder() });
            var cart = this.Outcome(Outcomes.AbandonedCartOutcome, 0, new AbandonedCartOutcomeData { Cart = new Cart { Status = "Open" } });

            // Both names expect the buyer's name and the city comes from the SHIP party, so the
            // lower-case "ship" party id is expected to match it.
            Assert.Equal(new[] { "Order O-1; O-1; 44.0|USD; 5.0|USD; 2.0|USD; 3.0|USD; Jane Doe; Springfield; Jane Doe; Doe Trading; USD 44.00" },
                this.Rows("commerce-cart-details", order, "DialogTitle", "OrderNumber", "CartSubtotal", "ShippingCost", "Savings", "Vat", "ShippingName", "ShippingCity", "BillingName", "BillingCompany", "FormattedCartSubtotal"));
            // A cart outcome has no order number, and without a total its formatted subtotal shows
            // "n/a".
            Assert.Equal(new[] { "Abandoned cart; n/a; Open; n/a" }, this.Rows("commerce-cart-details", cart, "DialogTitle", "OrderNumber", "CartStatus", "FormattedCartSubtotal"));
            Assert.Equal(new[] { "P-1; Trail Runner; 2", "P-2; n/a; 1" }, this.Rows("commerce-cart-lines", order, "ProductId", "ProductName", "Quantity"));
            // IsCharge decides Charge or Allowance, and a percentage of 0.25 shows as "25 %",
            // while one with none shows "n/a".
            Assert.Equal(new[] { "Charge; shipping; 5.0|USD; n/a", "Allowance; Discount; 2.0|USD; 25 %" }, this.Rows("commerce-cart-adjustments", order, "Adjustment", "Description", "Amount", "FormattedPercentage"));
            // The line counts expect SHIP's shipping info with L2 and L9 to give 2, and BILL's
            // payment with "l1" to give 1.
            Assert.Equal(new[] { "SHIP; Shipping; 2", "BILL; Billing; 1" }, this.Rows("commerce-cart-parties", order, "PartyId", "PartyType", "LineIdList"));
        }

        [Fact]
        public void IncludedLineAdjustmentsAreNumberedByTheirLineAndSubLine()
        {
            var subLine = new CartLine { LineNumber = 1, Adjustments = Many(new CartAdjustment { Description = "Gift wrap" }) };
            var line = new CartLine { LineNumber = 2, Adjustments = Many(new CartAdjustment { Description = "Bundle" }, new CartAdjustment { Description = "Coupon" }), SubLines = Many(subLine) };
            var order = this.Outcome(Outcomes.ProductPurchaseOutcome, 0, new SubmittedOrderOutcomeData { Order = new Order { OrderID = "O-1", Lines = Many(line) } });

            // As with the setting Commerce.ExperienceProfile.IncludeCartLineAdjustments "true", read once per app domain.
            var include = typeof(CommerceReportContext).GetField("_includeCartLineAdjustments", BindingFlags.NonPublic | BindingFlags.Instance);
            // Sets the private flag on the shared report context by reflection, since the setting
            // is read only once per app domain.
            include.SetValue(CommerceReportContext.Current, true);
            try
            {
                Assert.Equal(new[] { "2; Bundle", "2; Coupon", "2.1; Gift wrap" }, this.Rows("commerce-cart-adjustments", order, "CartLineNumber", "Description"));
            }
            finally
            {
                // Resetting in finally keeps the flag from reaching other tests, even when the
                // assertion fails.
                include.SetValue(CommerceReportContext.Current, false);
            }
        }

        [Fact]
        public void LiveDetailDialogReloadsTheOrderOrCartForTheContactsUser()
        {
            var order = this.Outcome(Outcomes.ProductPurchaseOutcome, 0, new SubmittedOrderOutcomeData { Order = this.StoredOrder() });
            var cart = this.Outcome(Outcomes.AbandonedCartOutcome, 0, new AbandonedCartOutcomeData { ShopName = "Storefront", Cart = new Cart { ExternalId = "C-9", Status = "Open" } });

            // The live view gets its status and e-mail from AnswerOrderAndCart, not from the
            // stored outcome's "Submitted".
            Assert.Equal(new[] { "Order O-1; Reloaded; jdoe@example.com" }, this.Rows("commerce-cart-details-live", order, "DialogTitle", "CartStatus", "EmailAddress"));
            Assert.Equal(new[] { "Abandoned cart; Reloaded; jdoe@example.com" }, this.Rows("commerce-cart-details-live", cart, "DialogTitle", "CartStatus", "EmailAddress"));
        }

        [Fact]
        public void CartOperationsListEachChangedLineWithItsConvertedPrice()
        {
            var added = CartLines(new CartLineAnalyticsData { ProductId = "P-1", ProductName = "Trail Runner", Quantity = 2, CartLine = Line("P-1", 2, price: 10m) }, new CartLineAnalyticsData { ProductId = "p-2", Quantity = 1 });
            this.Visit(Event(Events.LinesAddedToCart, added, 1), Event(Events.VisitedProductDetailPage, new VisitedProductDetailsPageAnalyticsData { ProductId = "P-1" }, 2));
            // Two removal events with no payload; the test expects a single notification for this
            // view.
            this.Visit(Event(Events.LinesRemovedFromCart, null, 3), Event(Events.LinesRemovedFromCart, null, 4));

            var result = ProfileReports.Run(this.contact, "commerce-cart-operations", null);

            // P-1 expects a price of 20.0 USD, while p-2, which has no CartLine, gets an empty
            // price and "n/a" formatted.
            Assert.Equal(new[] { "P-1; Trail Runner; 2; 20.0|USD; USD 20.00", "p-2; Road Racer; 1; ; n/a" },
                result.Table.Rows.Cast<DataRow>().Select(r => string.Join("; ", new[] { "ProductId", "ProductName", "Quantity", "Price", "FormattedPrice" }.Select(c => r[c]))));
            Assert.Equal(13, result.Notifications.Single().Id);
        }

        [Fact]
        public void PopularProductsAreRankedByCountAndShowTheirNewestEvent()
        {
            var view = new VisitedProductDetailsPageAnalyticsData { ProductId = "P-1", ProductName = "Trail Runner", Amount = 10m, CurrencyCode = "EUR" };
            var added = CartLines(new CartLineAnalyticsData { ProductId = "P-2", ProductName = "Road Racer" });
            this.Visit(Event(Events.VisitedProductDetailPage, new VisitedProductDetailsPageAnalyticsData { ProductId = "P-2", CurrencyCode = "USD", Amount = 1m }, 1), Event(Events.VisitedProductDetailPage, view, 2), Event(Events.VisitedProductDetailPage, view, 3));
            this.Visit(Event(Events.LinesAddedToCart, CartLines(new CartLineAnalyticsData { ProductId = "P-1" }), 4), Event(Events.LinesAddedToCart, added, 5), Event(Events.LinesAddedToCart, added, 6));
            // The second order has two P-4 lines, so P-4 is counted twice within a single
            // purchase.
            this.Visit(Event(Events.VisitorOrderCreated, Ordered("USD", 5m, Line("P-3", 1, price: 2m)), 7), Event(Events.VisitorOrderCreated, Ordered("EUR", 5m, Line("P-4", 1, "Laces", 2m), Line("P-4", 1, "Laces", 2m)), 8));

            // P-1 was viewed at minutes 2 and 3, so its count is 2 and its date is the newer one;
            // 10 EUR is shown as 20.0 USD.
            Assert.Equal(new[] { "P-1; Trail Runner; 2; 20.0|USD; " + Day.AddMinutes(3), "P-2; n/a; 1; 1.0|USD; " + Day.AddMinutes(1) }, this.Rows("commerce-popular-products-views", null, "ProductId", "ProductName", "Count", "Price", "Date"));
            Assert.Equal(new[] { "P-2; Road Racer; 2; " + Day.AddMinutes(6), "P-1; n/a; 1; " + Day.AddMinutes(4) }, this.Rows("commerce-popular-products-additions", null, "ProductId", "ProductName", "Count", "Date"));
            // Purchases are ranked by count: P-4 at 2 with 2 EUR shown as 4.0 USD, then P-3 at 2
            // USD.
            Assert.Equal(new[] { "P-4; Laces; 2; 4.0|USD", "P-3; n/a; 1; 2.0|USD" }, this.Rows("commerce-popular-products-purchases", null, "ProductId", "ProductName", "Count", "Price"));
            // Recency expects a day count, a dot, then hours, minutes and seconds.
            Assert.All(this.Rows("commerce-popular-products-views", null, "Recency"), r => Assert.Matches(@"^\d+\.\d\d:\d\d:\d\d$", r));
        }

        [Fact]
        public void MissedOpportunitiesAreViewedOrCartedProductsNeverOrdered()
        {
            this.Visit(Event(Events.VisitedProductDetailPage, new VisitedProductDetailsPageAnalyticsData { ProductId = "P-1", ProductName = "Trail Runner" }, 1),
                Event(Events.VisitedProductDetailPage, new VisitedProductDetailsPageAnalyticsData { ProductId = "P-2", ProductName = "Road Racer" }, 2),
                Event(Events.LinesAddedToCart, CartLines(new CartLineAnalyticsData { ProductId = "P-2" }, new CartLineAnalyticsData { ProductId = "P-1" }), 3));
            // The order of "p-1" is expected to rule out P-1 despite the difference in case, so
            // only P-2 remains missed.
            this.Visit(Event(Events.VisitorOrderCreated, Ordered("USD", 1m, Line("p-1", 1)), 4), Event(Events.VisitedProductDetailPage, new VisitedProductDetailsPageAnalyticsData { ProductId = "P-1" }, 5));

            Assert.Equal(new[] { "P-2; Road Racer; 1; 1; " + Day.AddMinutes(3) }, this.Rows("commerce-missed-opportunities", null, "ProductId", "ProductName", "ProductViewCount", "ProductAddLineCount", "LastAccessed"));
        }

        [Fact]
        public void OverviewMetricsSumConvertedTotalsAndSpreadTheTimeBetweenEventsOverTheirCount()
        {
            // The goal at minute 50 carries no order, so it adds no order but still counts as an
            // event for the frequency.
            this.Visit(Event(Events.VisitorOrderCreated, Ordered("EUR", 10m, Line("P-1", 2), Line("P-2", 1)), 0), Event(Events.VisitorOrderCreated, new OrderGoalAnalyticsData(), 50));
            this.Visit(Event(Events.VisitorOrderCreated, Ordered("USD", 30m, Line("p-1", 4)), 100));
            this.Outcome(Outcomes.AbandonedCartOutcome, 0, new AbandonedCartOutcomeData { Cart = new Cart { Total = new Total { Amount = 3m, CurrencyCode = "EUR" }, Lines = Many(Line("P-1", 1)) } });
            this.Outcome(Outcomes.AbandonedCartOutcome, 2, new AbandonedCartOutcomeData { Cart = new Cart { Total = new Total { Amount = 4m, CurrencyCode = "USD" } } });

            // Worked out: 10 EUR becomes 20 USD, plus 30 USD, gives 50 over 2 orders, an average
            // of 25. The products are 2 + 1 + 4 = 7, and P-1 and p-1 count as one unique product.
            // Events at minutes 0, 50 and 100 span 6000 s, and 6000 / 3 events gives 2000 s, or
            // 00:33:20.
            Assert.Equal(new[] { "50.0|USD; 25.0|USD; 2; 7; 2; 2000; 00:33:20; USD 50.00" },
                this.Rows("commerce-order-metrics", null, "TotalOrderAmount", "AverageOrderTotal", "TotalNumberOfOrders", "TotalNumberOfProducts", "TotalNumberOfUniqueProducts", "FrequencyOfTransactions", "FormattedFrequencyOfTransactions", "FormattedTotalOrderAmount"));
            // Worked out: 3 EUR becomes 6 USD, plus 4 USD, gives 10 over 2 carts, an average of 5.
            // Carts two days apart span 172800 s, and 172800 / 2 gives 86400.
            Assert.Equal(new[] { "10.0|USD; 5.0|USD; 2; 1; 86400; " + Day + "; " + Day.AddDays(2) },
                this.Rows("commerce-cart-metrics", null, "TotalCartAmount", "AverageCartTotal", "TotalNumberOfCarts", "TotalNumberOfProducts", "FrequencyOfTransactions", "DateOfFirstCart", "DateOfLastCart"));
        }

        [Fact]
        public void MetricsOfEventsWithoutAnOrderOrCartHaveNoDatesAndAZeroAverage()
        {
            this.Visit(Event(Events.VisitorOrderCreated, new OrderGoalAnalyticsData(), 0));
            this.Outcome(Outcomes.AbandonedCartOutcome, 0, new AbandonedCartOutcomeData { ShopName = "Outlet" });

            // An event with no order expects zero counts, a zero average in USD and no dates.
            Assert.Equal(new[] { "0; 0|USD; ; " }, this.Rows("commerce-order-metrics", null, "TotalNumberOfOrders", "AverageOrderTotal", "DateOfFirstOrder", "DateOfLastOrder"));
            Assert.Equal(new[] { "0; 0|USD; ; " }, this.Rows("commerce-cart-metrics", null, "TotalNumberOfCarts", "AverageCartTotal", "DateOfFirstCart", "DateOfLastCart"));
        }

        [Fact]
        public void AContactWithNoDataGetsEmptyViewsAndMetricsNotifications()
        {
            // A contact with no recorded data expects each list view to return no rows, and each
            // metrics view to return a notification instead.
            foreach (var view in new[] { "commerce-orders", "commerce-abandoned-carts", "commerce-cart-operations", "commerce-popular-products-views", "commerce-popular-products-additions", "commerce-popular-products-purchases", "commerce-missed-opportunities" })
                Assert.Empty(ProfileReports.Run(this.contact, view, null).Table.Rows);

            Assert.Equal("No event data for order metrics!", ProfileReports.Run(this.contact, "commerce-order-metrics", null).Notifications.Single().Text);
            Assert.Equal("No event data for abandoned cart metrics!", ProfileReports.Run(this.contact, "commerce-cart-metrics", null).Notifications.Single().Text);
        }
    }
}
