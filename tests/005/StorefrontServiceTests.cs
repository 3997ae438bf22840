/*
 * Runs the storefront's gift card, stock, loyalty, price, store and wish-list calls through
 * providers that Sitecore's Factory builds from configuration by name, against the Transaction
 * Service served by the shared TransactionServiceHost. Every test constructor calls
 * Storefront.Connect. That method rewrites the endpoint file only on its first call in the
 * process: a static flag under a lock makes later calls return at once. Product ids and the Belt
 * and Shoes constants, and helpers such as NewCart, Line and AddLines, come from Storefront
 * through "using static". Expected values such as balances, cards, prices and stores are the back
 * office's seed data. The wish-list test makes a fresh customer so it starts with no lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Connect.CommerceServer.Inventory.Models;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms;
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Stores;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Entities.LoyaltyPrograms;
using Sitecore.Commerce.Entities.WishLists;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Commerce.Services.GiftCards;
using Sitecore.Commerce.Services.Inventory;
using Sitecore.Commerce.Services.LoyaltyPrograms;
using Sitecore.Commerce.Services.Prices;
using Sitecore.Commerce.Services.WishLists;
using Sitecore.Configuration;
using Tests.TransactionService;
using Xunit;
using static Tests.Storefront.Storefront;
using JoinRequest = Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms.JoinLoyaltyProgramRequest;
using TransactionsRequest = Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms.GetLoyaltyCardTransactionsRequest;

namespace Tests.Storefront
{
    /// <summary>
    /// Part 005's gift card, stock, loyalty, price, store and wish-list jobs through the framework's providers and
    /// 005's pipelines, against part 008 served on loopback.
    /// </summary>
    [Collection("TransactionService")]
    public class StorefrontServiceTests
    {
        /// <summary>
        /// The one host shared by every class in the "TransactionService" collection.
        /// </summary>
        private readonly TransactionServiceHost host;

        public StorefrontServiceTests(TransactionServiceHost host)
        {
            this.host = host;
            Connect(host);
        }

        /// <summary>
        /// CreateObject(name, true) builds the provider registered under that name in
        /// configuration. The cast throws if the configured type differs.
        /// </summary>
        private static T Provider<T>(string name) => (T)Factory.CreateObject(name, true);

        private static LoyaltyCardServiceProvider Loyalty => Provider<LoyaltyCardServiceProvider>("loyaltyProgramServiceProvider");

        private static WishListServiceProvider WishLists => Provider<WishListServiceProvider>("wishListServiceProvider");

        /// <summary>
        /// The catalog defaults to "Retail" and the variant to null unless given.
        /// </summary>
        private static CommerceInventoryProduct Product(string id, string variantId = null, string catalog = "Retail") => new CommerceInventoryProduct { ProductId = id, VariantId = variantId, CatalogName = catalog };

        [Fact]
        public void AGiftCardShowsItsBalanceAndAnUnknownOneIsNotFound()
        {
            var gifts = Provider<GiftCardServiceProvider>("giftCardServiceProvider");

            Assert.Equal(100m, gifts.GetGiftCard(new GetGiftCardRequest("GC-1001", "Storefront")).GiftCard.Balance);

            // An unknown card is reported as an unsuccessful result with no card, not as an
            // exception.
            var unknown = gifts.GetGiftCard(new GetGiftCardRequest("GC-none", "Storefront"));
            Assert.False(unknown.Success);
            Assert.Null(unknown.GiftCard);
        }

        [Fact]
        public void StockIsTheBackOfficesAvailableQuantityKeptInTheCacheAndInvalidIdsAreReported()
        {
            var inventory = Provider<InventoryServiceProvider>("inventoryServiceProvider");
            // The third id, "x-1", is invalid.
            var request = new GetStockInformationRequest("Storefront", new[] { Product(Belt), Product("22565421003"), Product("x-1") }, StockDetailsLevel.All);

            var first = inventory.GetStockInformation(request);
            var second = inventory.GetStockInformation(request);

            Assert.True(first.Success);
            // Only the two valid products get entries, 6 and 7 in request order. The invalid id
            // becomes a system message instead.
            Assert.Equal(new[] { 6d, 7d }, first.StockInformation.Select(s => s.Count));
            Assert.Equal("InStock", first.StockInformation.First().Status.Name);
            Assert.Equal("Product or variant id 'x-1' is invalid.", first.SystemMessages.Single().Message);
            // The second call returns the very same object as the first, so it came from the cache
            // rather than a new answer.
            Assert.Same(first.StockInformation.First(), second.StockInformation.First());
            // A request whose only product is invalid is unsuccessful as a whole.
            Assert.False(inventory.GetStockInformation(new GetStockInformationRequest("Storefront", new[] { Product("x-2") }, StockDetailsLevel.All)).Success);
        }

        [Fact]
        public void StockForIndexingPutsEachProductOfEachCatalogInOrOutOfStockAtTheDefaultLocation()
        {
            var inventory = Provider<InventoryServiceProvider>("inventoryServiceProvider");

            // The third product comes from a different catalog, "Outlet", and still gets its own
            // entry, in request order.
            var stock = inventory.StockStatusForIndexing(new StockStatusForIndexingRequest("Storefront", new[] { Product(Belt), Product("22565421005"), Product("22565421003", catalog: "Outlet") })).IndexStockInformation.ToList();

            Assert.Equal(new[] { Belt, "22565421005", "22565421003" }, stock.Select(s => s.Product.ProductId));
            Assert.Equal(new[] { "Default" }, stock[0].InStockLocations);
            Assert.Empty(stock[0].OutOfStockLocations);
            // 22565421005 is out of stock at Default and is not listed as orderable anywhere.
            Assert.Equal(new[] { "Default" }, stock[1].OutOfStockLocations);
            Assert.Empty(stock[1].OrderableLocations);
            Assert.Equal(new[] { "Default" }, stock[2].InStockLocations);
        }

        [Fact]
        public void LoyaltyCardsOfACustomerOrByNumberAndACardsTransactions()
        {
            // The cast to the connector's LoyaltyCard exposes its programs and reward points. With
            // a null card number, every card of C0001 comes back; with "LC0001" only that card
            // does.
            var cards = Loyalty.GetLoyaltyCards(new GetLoyaltyCardsRequest("C0001", "Storefront", null)).LoyaltyCards.Cast<Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms.LoyaltyCard>().ToList();
            Assert.Equal(new[] { "LC0001", "LC0002" }, cards.Select(c => c.CardNumber));
            Assert.Equal("Gold", cards[0].LoyaltyPrograms.Single().LoyaltyTiers.Single().TierId);
            var tier = cards[0].LoyaltyPrograms.Single().LoyaltyCardTiers.Single();
            Assert.Equal(new[] { new DateTime(2020, 1, 1), new DateTime(2099, 12, 31) }, new[] { tier.ValidFrom, tier.ValidTo });
            Assert.Equal(400m, cards[0].RewardPoints.Single().ActivePoints);
            Assert.Equal("LC0001", Loyalty.GetLoyaltyCards(new GetLoyaltyCardsRequest("C0001", "Storefront", "LC0001")).LoyaltyCards.Single().CardNumber);

            var transactions = Loyalty.GetLoyaltyCardTransactions(new TransactionsRequest(cards[0], "Points")).LoyaltyCardTransactions;
            // The two "Points" transactions add up to 500 − 100 = 400, the active points asserted
            // above.
            Assert.Equal(new[] { 500m, -100m }, transactions.Select(t => t.RewardPointAmount));
        }

        [Fact]
        public void AVisitorJoinsTheLoyaltyProgramWithACartAndACardOnTheCartLowersItsTotal()
        {
            // NewCart with no argument gives an anonymous cart whose UserId is a new GUID.
            var cart = AddLines(NewCart(), Line(Shoes, 1));

            // CartId ties the join to the visitor's existing cart.
            var joined = Loyalty.JoinLoyaltyProgram(new JoinRequest(cart.UserId, "Storefront") { CartId = cart.ExternalId });
            Assert.True(joined.Success);
            Assert.StartsWith("LC", joined.LoyaltyCard.CardNumber);

            Assert.True(Loyalty.UpdateLoyaltyCardId(new UpdateLoyaltyCardIdRequest(cart.UserId, "LC0001", cart.ExternalId)).Success);
            var withCard = (CommerceCart)Carts.LoadCart(new LoadCartRequest("Storefront", cart.ExternalId, cart.UserId)).Cart;
            Assert.Equal("LC0001", withCard.LoyaltyCardID);
            // Reloading the cart after LC0001 is put on it shows the card id and a lower total
            // than the cart had before.
            Assert.True(withCard.Total.Amount < cart.Total.Amount);
            // An unknown cart id makes the update unsuccessful.
            Assert.False(Loyalty.UpdateLoyaltyCardId(new UpdateLoyaltyCardIdRequest(cart.UserId, "LC0001", "no-such-cart")).Success);
        }

        [Fact]
        public void PricesOfAProductForACustomerAndOfSeveralProducts()
        {
            var pricing = Provider<PricingServiceProvider>("pricingServiceProvider");

            // The price of Shoes for customer C0001 carries a ListPrice of 76.50 and an Amount of
            // 90.
            var price = (CommercePrice)pricing.GetProductPrices(new GetProductPricesRequest(Shoes, "C0001")).Prices[Shoes];
            Assert.Equal(76.50m, price.ListPrice);
            Assert.Equal(90m, price.Amount);

            // An id with no listing is left out of the result keys instead of failing the whole
            // bulk request.
            var prices = pricing.GetProductBulkPrices(new GetProductBulkPricesRequest(new[] { Belt, Shoes, "not-a-listing" })).Prices;
            Assert.Equal(new[] { Belt, Shoes }, prices.Keys);
            Assert.Equal(45m, ((CommercePrice)prices[Belt]).ListPrice);

            // The id "ABC" makes the request unsuccessful and fills SystemMessages.
            var notANumber = pricing.GetProductPrices(new GetProductPricesRequest("ABC", "C0001"));
            Assert.False(notANumber.Success);
            Assert.NotEmpty(notANumber.SystemMessages);
        }

        [Fact]
        public void NearbyStoresAndTheirStockOfProducts()
        {
            var stores = Provider<StoreServiceProvider>("storeServiceProvider");

            // With these coordinates and 30 as the third argument, exactly S001 and S002 come
            // back, in that order.
            var nearby = stores.GetNearbyStores(new GetNearbyStoresRequest(47.61m, -122.33m, 30)).Stores.ToList();
            Assert.Equal(new[] { "S001", "S002" }, nearby.Select(s => s.ExternalId));
            Assert.Equal("Seattle", nearby[0].Address.City);

            // Shoes is passed as its own variant id. Availabilities follow request order, and this
            // request, with no distance argument, ends with S003, which the nearby query did not
            // return.
            var withStock = stores.GetNearbyStoresWithAvailability(new GetNearbyStoresWithAvailabilityRequest(47.61m, -122.33m, new[] { Product(Belt), Product(Shoes, Shoes) })).Stores.ToList();
            Assert.Equal(new[] { 5d, 2d }, withStock[0].ProductAvailabilities.Select(a => a.OnHandQuantity));
            Assert.Equal(new[] { Belt, Shoes }, withStock[0].ProductAvailabilities.Select(a => a.Product.ProductId));
            Assert.Equal("S003", withStock.Last().ExternalId);
        }

        [Fact]
        public void AWishListIsCreatedFilledChangedReadAndDeleted()
        {
            // A new customer per run means the later empty-list check only sees lists this test
            // created.
            var customer = NewCustomer(this.host);
            var created = WishLists.CreateWishList(new CreateWishListRequest(customer, "Birthday", "Storefront")).WishList;
            // Later requests name the list through this locally built WishList, which carries only
            // the created id, customer and shop.
            var list = new WishList { ExternalId = created.ExternalId, CustomerId = customer, ShopName = "Storefront" };
            WishListLine Wish(string productId, uint quantity) => new WishListLine { Quantity = quantity, Product = new CommerceCartProduct { ProductId = productId, ProductCatalog = "Retail" } };

            var added = WishLists.AddLinesToWishList(new AddLinesToWishListRequest(list, new[] { Wish(Belt, 1), Wish(Shoes, 2) }));
            Assert.Equal(new[] { Belt, Shoes }, added.AddedLines.Select(l => l.Product.ProductId));
            // Updating the Shoes line to 3 replaces its quantity of 2.
            Assert.Equal(3u, WishLists.UpdateWishListLines(new UpdateWishListLinesRequest(list, new[] { Wish(Shoes, 3) })).UpdatedLines.Single().Quantity);
            // Lines are removed by product id, so only the Belt line goes.
            Assert.Equal(Belt, WishLists.RemoveWishListLines(new RemoveWishListLinesRequest(list, new[] { Belt })).RemovedLines.Single().Product.ProductId);
            list.Name = "Birthday 2025";
            list.IsFavorite = true;
            Assert.True(WishLists.UpdateWishList(new UpdateWishListRequest(list)).WishList.IsFavorite);

            var read = WishLists.GetWishList(new GetWishListRequest(customer, list.ExternalId, "Storefront")).WishList;
            Assert.Equal("Birthday 2025", read.Name);
            // After the removal and update only Shoes remains, under the new name.
            Assert.Equal(new[] { Shoes }, read.Lines.Select(l => l.Product.ProductId));
            Assert.Equal(new[] { list.ExternalId }, WishLists.GetWishLists(new GetWishListsRequest(customer, "Storefront")).WishLists.Select(w => w.ExternalId));

            Assert.True(WishLists.DeleteWishList(new DeleteWishListRequest(list)).Success);
            // Once the list is deleted the fresh customer has no wish lists left.
            Assert.Empty(WishLists.GetWishLists(new GetWishListsRequest(customer, "Storefront")).WishLists);
        }
    }
}
