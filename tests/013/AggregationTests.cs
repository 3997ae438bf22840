/*
 * Runs the Experience Analytics aggregator over one visit built from commerce page events and
 * checks the rows produced per dimension, each flattened to key, label and four metrics.
 * RateConverter doubles EUR amounts. AnswerCustomer answers the user and customer pipelines for
 * fixed ids. The static constructor puts into the master database the items whose names become
 * labels, and the expected rows reflect all three. Each test builds events with Event, Line or
 * OrderEvent, runs Aggregate and compares each dimension's rows in the order they come.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Analytics.Model;
using Sitecore.Commerce.AnalyticsData;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services.Customers;
using Sitecore.Data;
using Sitecore.ExperienceAnalytics.Aggregation;
using Sitecore.Globalization;
using Xunit;
using Events = Sitecore.Commerce.Constants.KnownPageEventIds;

namespace Tests.Analytics
{
    /// <summary>
    /// The test currency converter of both parts: EUR is worth two of any other currency; other amounts stay.
    /// </summary>
    public class RateConverter : Sitecore.Commerce.ExperienceAnalytics.Currency.ICurrencyConverter, Sitecore.Commerce.ExperienceProfile.Currency.ICurrencyConverter
    {
        /// <summary>
        /// The dated overload ignores the date, so both interfaces convert the same way.
        /// </summary>
        public decimal Convert(DateTime transactionDate, decimal amount, string amountCurrency, string requiredCurrency)
        {
            return this.Convert(amount, amountCurrency, requiredCurrency);
        }

        public decimal Convert(decimal amount, string amountCurrency, string requiredCurrency)
        {
            // Example: 10.75 in EUR asked as USD gives 21.50; EUR to EUR, or any pair not starting
            // from EUR, returns the amount unchanged.
            return amountCurrency == "EUR" && requiredCurrency != "EUR" ? amount * 2 : amount;
        }
    }

    /// <summary>
    /// Answers the customer pipelines for user "jdoe" and customer "C-7"; the pipeline's own processors (part 005's) then
    /// do not run.
    /// </summary>
    public class AnswerCustomer
    {
        public void Process(ServicePipelineArgs args)
        {
            // Each pipeline passes its own result type, so only the matching cast acts;
            // AbortPipeline stops the remaining processors once the answer is set.
            var user = args.Result as GetUserResult;
            if (user != null && ((GetUserRequest)args.Request).UserName == "jdoe")
            {
                user.CommerceUser = new CommerceUser { FirstName = "Jane", LastName = "Doe" };
                args.AbortPipeline();
            }

            var customer = args.Result as GetCustomerResult;
            if (customer != null && ((GetCustomerRequest)args.Request).ExternalId == "C-7")
            {
                customer.CommerceCustomer = new CommerceCustomer { Name = "Doe Trading" };
                args.AbortPipeline();
            }
        }
    }

    public class AggregationTests
    {
        private static readonly ID ProductItem = new ID("{20000000-0000-0000-0000-0000000000A1}");
        private static readonly Guid Campaign = new Guid("10000000-0000-0000-0000-0000000000A1");

        /// <summary>
        /// Runs once before the first test; checking for the product item keeps both items from
        /// being added twice when the database already holds them.
        /// </summary>
        static AggregationTests()
        {
            var master = Database.GetDatabase("master");
            if (master.GetItem(ProductItem) == null)
            {
                master.AddItem(master.GetRootItem().Data, "Trail Runner", null, ProductItem);
                master.AddItem(master.GetRootItem().Data, "Spring Sale", null, new ID(Campaign));
            }
        }

        /// <summary>
        /// A null payload gives null CustomValues, which the search event without data relies on;
        /// itemId defaults to Guid.Empty.
        /// </summary>
        public static PageEventData Event(ID definitionId, BaseAnalyticsData payload, Guid itemId = default(Guid))
        {
            return new PageEventData { PageEventDefinitionId = definitionId.ToGuid(), ItemId = itemId, CustomValues = payload?.Serialize() };
        }

        public static CartLine Line(string productId, uint quantity, ID itemId = null)
        {
            return new CartLine { Quantity = quantity, Product = new CartProduct { ProductId = productId, SitecoreProductItemId = itemId } };
        }

        /// <summary>
        /// Rows of each dimension, as "key => label: count/value/visits/pageviews".
        /// </summary>
        private static ILookup<string, string> Aggregate(Guid? campaign, params PageEventData[] events)
        {
            // All events sit on one page of one visit worth 7 with 2 pages, which is why most rows
            // end in /7/1/2: value 7, one visit, two pageviews.
            var visit = new VisitData { CampaignId = campaign, Value = 7, VisitPageCount = 2, Pages = { new PageData { PageEvents = events.ToList() } } };
            return Aggregator.Aggregate(new[] { visit }, Language.Parse("en")).ToLookup(r => r.Dimension,
                r => string.Format("{0} => {1}: {2}/{3}/{4}/{5}", r.Key, r.TransformedKey, r.Metrics.Count, r.Metrics.Value, r.Metrics.Visits, r.Metrics.Pageviews));
        }

        private static PageEventData OrderEvent(string currency, string customerId = "C-7")
        {
            // The expected values build on the order's 10.75 in the payload's currency, not on the
            // payload's 99. The lines have quantities 2 and 1, and the second payment has no
            // method id.
            var order = new Order
            {
                OrderID = "O-1", UserId = "jdoe", CustomerId = customerId, Total = new Total { Amount = 10.75m },
                Lines = Array.AsReadOnly(new[] { Line("P-1", 2, ProductItem), Line("P-2", 1) }),
                Payment = Array.AsReadOnly(new[] { new PaymentInfo { PaymentMethodID = "Card" }, new PaymentInfo() }),
                Shipping = Array.AsReadOnly(new[] { new ShippingInfo { ShippingMethodID = "Ground" } }),
            };
            return Event(Events.VisitorOrderCreated, new OrderGoalAnalyticsData { Order = order, Total = new Total { Amount = 99m, CurrencyCode = currency } });
        }

        [Fact]
        public void OrdersGiveConvertedTotalsPerOrderMethodProductCampaignCustomerAndContact()
        {
            var rows = Aggregate(Campaign, OrderEvent("EUR"), Event(Events.Search, new SearchAnalyticsData { SearchTerm = "trail", NumberOfHits = 4 }));

            // 10.75 EUR doubled is 21.50 and is expected as 21; the third number, 3, equals the
            // line quantities 2 + 1.
            Assert.Equal(new[] { "O-1 => O-1: 1/21/3/2" }, rows["ByOrder"]);
            // Only the payment with a method id gives a row.
            Assert.Equal(new[] { "Card => Card: 1/7/1/2" }, rows["ByPaymentMethods"]);
            Assert.Equal(new[] { "Ground => Ground: 1/7/1/2" }, rows["ByShippingMethods"]);
            // P-1 counts its quantity 2 and takes its label from the item; P-2 has no item, so its
            // key starts with '_' and its label is just (P-2).
            Assert.Equal(new[] { ProductItem + "_P-1 => Trail Runner (P-1): 2/7/1/2", "_P-2 => (P-2): 1/7/1/2" }, rows["ByProductPurchased"]);
            Assert.Equal(new[] { Campaign + " => Spring Sale: 1/21/1/2" }, rows["ByCampaignForOrdersPlaced"]);
            Assert.Equal(new[] { "C-7 => Doe Trading: 1/21/1/2" }, rows["ByCustomerOrders"]);
            Assert.Equal(new[] { "jdoe => Doe, Jane: 1/21/1/2" }, rows["ByContactOrders"]);
            // The search made in the same visit as the order is expected as one purchase row.
            Assert.Equal(new[] { "trail => trail: 1/7/1/2" }, rows["BySearchTermPurchases"]);
        }

        [Fact]
        public void VisitsWithoutTheEventCampaignOrKeyGiveNoRows()
        {
            // An event of an unknown definition yields no rows in any dimension.
            Assert.Empty(Aggregate(Campaign, new PageEventData { PageEventDefinitionId = Guid.NewGuid() }));

            // USD is not converted, so 10.75 is expected as 10; the null campaign and the blank
            // customer id each drop their row.
            var rows = Aggregate(null, OrderEvent("USD", " "), Event(Events.Search, new SearchAnalyticsData { SearchTerm = "trail", NumberOfHits = 4 }));

            Assert.Equal(new[] { "O-1 => O-1: 1/10/3/2" }, rows["ByOrder"]);
            Assert.Empty(rows["ByCampaignForOrdersPlaced"]);
            Assert.Empty(rows["ByCustomerOrders"]);
            // Without an order, and with NumberOfHits left at 0, the search gives no purchase row.
            Assert.Empty(Aggregate(null, Event(Events.Search, new SearchAnalyticsData { SearchTerm = "trail" }))["BySearchTermPurchases"]);
        }

        [Fact]
        public void CartLinesAreCountedPerItemAndProductOfTheirOwnEvent()
        {
            // The cart holds p-1 in lower case pointing at ProductItem; the added P-1 lines
            // without a CartLine of their own are expected to resolve to that item.
            var cart = new Cart { Lines = Array.AsReadOnly(new[] { Line("p-1", 1, ProductItem) }) };
            var added = new CartLinesAnalyticsData
            {
                Cart = cart,
                CartLines = { new CartLineAnalyticsData { ProductId = "P-1" }, new CartLineAnalyticsData { ProductId = "P-2", CartLine = Line("P-2", 1, ProductItem) }, new CartLineAnalyticsData { ProductId = "P-1" } },
            };
            // ' P-3 ' is expected trimmed and, with neither cart nor line, keyed with 'missing' as
            // item part; KAY_10_XL keeps its underscores whole.
            var removed = new CartLinesAnalyticsData { CartLines = { new CartLineAnalyticsData { ProductId = " P-3 " }, new CartLineAnalyticsData { ProductId = "KAY_10_XL", CartLine = Line("KAY_10_XL", 1, ProductItem) } } };

            var rows = Aggregate(null, Event(Events.LinesAddedToCart, added), Event(Events.LinesRemovedFromCart, removed));

            // Both P-1 additions fold into one row with count 2; with no update event,
            // ByCartUpdates stays empty.
            Assert.Equal(new[] { ProductItem + "_P-1 => Trail Runner (P-1): 2/7/1/2", ProductItem + "_P-2 => Trail Runner (P-2): 1/7/1/2" }, rows["ByCartAdditions"]);
            Assert.Equal(new[] { "missing_P-3 => (P-3): 1/7/1/2", ProductItem + "_KAY_10_XL => Trail Runner (KAY_10_XL): 1/7/1/2" }, rows["ByCartRemovals"]);
            Assert.Empty(rows["ByCartUpdates"]);
        }

        [Fact]
        public void WishListLinesAreCountedPerProductOfTheirOwnEvent()
        {
            var added = new LinesAddedToWishListAnalyticsData { WishListLines = { new WishListLineAnalyticsData { ProductId = "P-1" }, new WishListLineAnalyticsData { ProductId = "P-1" } } };
            var updated = new LinesUpdatedOnWishListAnalyticsData { WishListLines = { new WishListLineAnalyticsData { ProductId = "P-2" } } };

            var rows = Aggregate(null, Event(Events.LinesAddedToWishList, added), Event(Events.LinesUpdatedFromWishList, updated));

            // Wish list lines carry no item, so keys use 'missing' for the item part; the two P-1
            // additions give count 2.
            Assert.Equal(new[] { "missing_P-1 => (P-1): 2/7/1/2" }, rows["ByWishListAdditions"]);
            Assert.Equal(new[] { "missing_P-2 => (P-2): 1/7/1/2" }, rows["ByWishListUpdates"]);
            Assert.Empty(rows["ByWishListRemovals"]);
        }

        [Fact]
        public void CatalogVisitsCountPageviewsPerPageItemAndCatalogId()
        {
            var product = new VisitedProductDetailsPageAnalyticsData { ProductId = "P-1" };
            var item = ProductItem.ToGuid();

            var rows = Aggregate(null, Event(Events.VisitedProductDetailPage, product, item), Event(Events.VisitedProductDetailPage, product, item),
                Event(Events.VisitedCategoryPage, new VisitedCategoryPageAnalyticsData { CategoryId = "C-1" }, Guid.Empty));

            // Two detail-page events for the same product and item give one row with count 1.
            Assert.Equal(new[] { item + "_P-1 => Trail Runner (P-1): 1/7/1/2" }, rows["ByProductVisited"]);
            // With the empty item id, the label repeats the key and pageviews are expected as 1.
            Assert.Equal(new[] { Guid.Empty + "_C-1 => " + Guid.Empty + "_C-1: 1/7/1/1" }, rows["ByCategoryVisited"]);
        }

        [Fact]
        public void SearchSortFacetsAndCultureAreGroupedByTheirExactValue()
        {
            var rows = Aggregate(null,
                Event(Events.Search, new SearchAnalyticsData { SearchTerm = "trail", NumberOfHits = 3 }), Event(Events.Search, new SearchAnalyticsData { SearchTerm = "trail", NumberOfHits = 2 }),
                Event(Events.Search, new SearchAnalyticsData { SearchTerm = "Trail", NumberOfHits = 1 }), Event(Events.Search, null),
                Event(Events.ProductSorting, new ProductSortingAnalyticsData { SortKey = "Price ", SortDirection = 0 }), Event(Events.ProductSorting, new ProductSortingAnalyticsData { SortKey = "Name", SortDirection = 5 }),
                Event(Events.ProductSorting, new ProductSortingAnalyticsData { SortKey = "List_Price", SortDirection = 1 }),
                Event(Events.FacetsApplied, new FacetAppliedAnalyticsData { Facet = "Color", IsApplied = true }), Event(Events.FacetsApplied, new FacetAppliedAnalyticsData { Facet = "Size" }),
                Event(Events.CultureChosen, new CultureChosenAnalyticsData { Culture = "da-DK" }), Event(Events.CultureChosen, new CultureChosenAnalyticsData { Culture = "da-DK" }));

            // Terms are case-sensitive: the two 'trail' searches add their hits, 3 + 2 = 5,
            // 'Trail' stays apart with 1, and the null payload gives no row.
            Assert.Equal(new[] { "trail => trail: 5/7/1/2", "Trail => Trail: 1/7/1/2" }, rows["BySearchTerms"]);
            // Keys join the trimmed sort key and the direction with '_'; labels add Ascending for
            // 0 and Descending for 1, and no suffix for direction 5.
            Assert.Equal(new[] { "Price_0 => Price (Ascending): 1/7/1/2", "Name_5 => Name: 1/7/1/2", "List_Price_1 => List_Price (Descending): 1/7/1/2" }, rows["BySortOptions"]);
            // Only the facet with IsApplied set is counted.
            Assert.Equal(new[] { "Color => Color: 1/7/1/2" }, rows["ByFacetsApplied"]);
            Assert.Equal(new[] { "da-DK => da-DK: 2/7/1/2" }, rows["ByCultureSelected"]);
        }

        [Fact]
        public void RegistrationsAndLoyaltyProgramsAreCountedPerKey()
        {
            var rows = Aggregate(null,
                Event(Events.UserAccountCreated, new UserAnalyticsData { CommerceUser = new CommerceUser { UserName = "jdoe" } }), Event(Events.UserAccountCreated, new UserAnalyticsData()),
                Event(Events.LoyaltyProgramJoined, new LoyaltyProgramJoinedGoalAnalyticsData { ExternalId = "LP-1" }));

            // Keys are two parts joined by '_', with 'missing' for each absent part, so the event
            // without data yields missing_missing.
            Assert.Equal(new[] { "jdoe_missing => jdoe_missing: 1/7/1/2", "missing_missing => missing_missing: 1/7/1/2" }, rows["ByUserRegistrations"]);
            Assert.Equal(new[] { "LP-1 => LP-1: 1/7/1/2" }, rows["ByLoyaltyPrograms"]);
        }

        [Fact]
        public void CardPurchasesSumAmountsConvertedAndTruncatedOnlyWhenTheOrderHasACurrency()
        {
            var euro = new Order { CurrencyCode = "EUR" };

            var rows = Aggregate(null,
                Event(Events.GiftCardPurchase, new GiftCardPurchaseAnalyticsData { Order = euro, GiftCardAmount = 5.30m }),
                Event(Events.GiftCardPurchase, new GiftCardPurchaseAnalyticsData { GiftCardAmount = 2.50m }),
                Event(Events.LoyaltyCardPurchase, new LoyaltyCardPurchaseAnalyticsData { Order = euro, LoyaltyCardAmount = 1.40m }));

            // Gift cards: 5.30 EUR doubles to 10.60, while the card without an order stays 2.50;
            // the expected 12 matches 10 + 2 with each cut to a whole number. Loyalty: 1.40 EUR
            // doubles to 2.80 and is expected as 2.
            Assert.Equal(new[] { "GiftCardPurchase => GiftCardPurchase: 2/12/1/2" }, rows["ByGiftCardPurchases"]);
            Assert.Equal(new[] { "LoyaltyCardPurchase => LoyaltyCardPurchase: 1/2/1/2" }, rows["ByLoyaltyCardPurchases"]);
        }
    }
}
