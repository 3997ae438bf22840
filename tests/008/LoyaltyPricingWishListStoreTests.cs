/*
 * Checks loyalty cards, listing prices, wish lists and store stock against the same shared host,
 * reusing Belt, Shoes, Item and NewId from the cart tests through the static import. Prices follow
 * the seed: the belt has 10 % off its base of 50, and customer C0001 and the Gold tier both get
 * the 90 shoes at 76.50, 15 % off. Each test makes its own cart or customer, while loyalty cards,
 * catalogs and stores are read as seeded.
 */
using System;
using System.Linq;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;
using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Services;
using Sitecore.Commerce.DynamicsRetail.TransactionService;
using Xunit;
using static Tests.TransactionService.CartCheckoutCustomerTests;

namespace Tests.TransactionService
{
    /// <summary>
    /// Loyalty, prices, wish lists and store availability through the served service (seed: App_Data/retail.json).
    /// </summary>
    [Collection("TransactionService")]
    public class LoyaltyPricingWishListStoreTests
    {
        /// <summary>
        /// GoldTier is passed as an affiliation id to the pricing calls.
        /// </summary>
        private const long Scarf = 22565421003, GoldTier = 5637144576;
        private readonly TransactionServiceHost host;

        public LoyaltyPricingWishListStoreTests(TransactionServiceHost host)
        {
            this.host = host;
        }

        [Fact]
        public void LoyaltyCardsAreIssuedPutOnCartsAndReadWithPointsAndTransactions()
        {
            var loyalty = this.host.Client<IExtendedLoyaltyService>("LoyaltyService");
            var id = NewId();
            // Three pairs of shoes make the loyalty discount large enough to check.
            this.host.Client<IExtendedShoppingCartService>("ShoppingCartService").AddItemsExtended(id, null, new[] { Item(Belt, 1), Item(Shoes, 3) }, ShoppingCartDataLevel.Minimal);

            var issued = loyalty.GenerateLoyaltyCardIdExtended(id, null, ShoppingCartDataLevel.All).ShoppingCart.LoyaltyCardId;
            // Only the LC prefix of a generated id is fixed.
            Assert.StartsWith("LC", issued);
            var withGoldCard = loyalty.UpdateLoyaltyCardIdExtended(id, null, "LC0001", ShoppingCartDataLevel.All).ShoppingCart;
            Assert.Equal("LC0001", withGoldCard.LoyaltyCardId);
            // The card takes 15 % off the shoes: 3 x 90 = 270, and 270 x 0.15 = 40.50.
            Assert.Equal(40.50m, withGoldCard.Items.Single(i => i.ProductId == Shoes).DiscountAmount);
            // LC0002 is blocked, so it cannot replace the card on the cart.
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_BlockedLoyaltyCard", loyalty.UpdateLoyaltyCardIdExtended(id, null, "LC0002", ShoppingCartDataLevel.All).Errors.Single().ErrorCode);
            // Only the missing cart id is reported; the empty customer is not an error.
            Assert.Contains("cartId", loyalty.GenerateLoyaltyCardIdExtended(null, string.Empty, ShoppingCartDataLevel.All).Errors.Single().ErrorMessage);

            // Sorted first, since the order of the cards is not checked.
            Assert.Equal(new[] { "LC0001", "LC0002" }, loyalty.GetLoyaltyCardsExtended("C0001").LoyaltyCards.Select(c => c.CardNumber).OrderBy(n => n));
            Assert.Equal(400m, loyalty.GetAllLoyaltyCardsStatusExtended("C0001").LoyaltyCards.Single(c => c.CardNumber == "LC0001").RewardPoints.Single().ActivePoints);
            Assert.Equal("Gold", loyalty.GetLoyaltyCardStatusExtended("LC0001").LoyaltyCards.Single().LoyaltyGroups.Single().LoyaltyTiers.Single().TierId);
            var transactions = this.host.Client<ILoyaltyService>("LoyaltyService").GetLoyaltyCardTransactions("LC0001", "Points", 1).LoyaltyCardTransactions;
            Assert.Equal("T0001", transactions.Single().TransactionId);
        }

        [Fact]
        public void ListingPricesApplyTheDiscountsOfTiersCustomersAndCatalogs()
        {
            var prices = this.host.Client<IExtendedPricingService>("PricingService");

            // Listing 1 is dropped without an error; the belt comes back at 50 less 10 % = 45 and
            // the shoes at 90.
            var filtered = prices.GetActiveListingPriceFiltered(new[] { Belt, Shoes, 1L }).ListingPrices.ToList();
            Assert.Equal(new[] { 45m, 90m }, filtered.Select(p => p.AdjustedPrice));
            Assert.Equal("$50.00", filtered[0].BasePriceWithCurrency);
            // Customer C0001 gets the shoes at 90 less 15 % = 76.50, the same price the Gold tier
            // gives below.
            Assert.Equal(76.50m, prices.GetActiveListingPriceExtended(new[] { Shoes }, "C0001", null).ListingPrices.Single().AdjustedPrice);
            Assert.Equal(76.50m, prices.GetActiveListingPriceWithAffiliationsAppliedExtended(new[] { Shoes }, new[] { GoldTier }, null, null).ListingPrices.Single().AdjustedPrice);
            // With these catalog arguments only the scarf comes back, though the belt is asked for
            // too.
            Assert.Equal(new[] { Scarf }, prices.GetActiveListingPricePerCatalogExtended(new[] { Belt, Scarf }, 0, 2, null, null).ListingPrices.Select(p => p.ListingId));
            Assert.Equal(76.50m, prices.GetActiveListingPricePerCatalogWithAffiliationsAppliedExtended(new[] { Shoes }, 0, 1, new[] { GoldTier }, null, DateTime.UtcNow).ListingPrices.Single().AdjustedPrice);
            // An empty id array is an error naming the parameter.
            Assert.Contains("listingIds", prices.GetActiveListingPriceFiltered(new long[0]).Errors.Single().ErrorMessage);
        }

        [Fact]
        public void WishListIsCreatedFilledChangedAndDeleted()
        {
            var lists = this.host.Client<IExtendedWishListService>("WishListService");
            var email = NewId() + "@example.com";
            var customer = this.host.Client<IExtendedCustomerService>("CustomerService").CreateCustomerExtended(email, "W", "L", email).AccountNumber;
            var id = lists.CreateWishListExtended(customer, "Birthday").WishList.Id;

            lists.AddItemsToWishListExtended(customer, id, new[] { Item(Belt, 1), Item(Shoes, 2) });
            // Updating the belt to 3 keeps the shoes at 2 and the order of the lines.
            var list = lists.UpdateItemsOnWishListExtended(customer, id, new[] { Item(Belt, 3) }).WishList;
            Assert.Equal(new[] { 3, 2 }, list.WishListLines.Select(l => l.Quantity));
            // The price shown is the unit price of the shoes, not quantity times price.
            Assert.Equal("$90.00", list.WishListLines[1].PriceWithCurrency);

            // Lines are removed by product id as text, not by a line id.
            Assert.Empty(lists.RemoveItemFromWishListExtended(customer, id, Shoes.ToString()).Errors);
            Assert.Single(lists.GetWishListExtended(customer, id).WishList.WishListLines);
            // A null favorite flag leaves it false, and the null name on the next call keeps
            // "Gifts".
            Assert.False(lists.UpdateWishListPropertiesExtended(customer, id, "Gifts", null).WishList.IsFavorite);
            Assert.True(lists.UpdateWishListPropertiesExtended(customer, id, null, true).WishList.IsFavorite);
            Assert.Equal("Gifts", lists.GetWishListsForCurrentCustomerExtended(customer).WishLists.Single().Name);

            Assert.Empty(lists.DeleteWishListExtended(customer, id).Errors);
            // After deletion the list is no longer found.
            Assert.Equal("Microsoft_Dynamics_Commerce_Runtime_ObjectNotFound", lists.GetWishListExtended(customer, id).Errors.Single().ErrorCode);
            // The empty customer and the null list id are each reported.
            Assert.Equal(2, lists.GetWishListExtended(string.Empty, null).Errors.Count);
        }

        [Fact]
        public void StoresNearAPointReportTheirStockOfListings()
        {
            var stores = this.host.Client<IStoreProductAvailabilityService>("SearchProduct");

            // Within 30 of this point two stores are found, in this order.
            Assert.Equal(new[] { "S001", "S002" }, stores.GetNearbyStores(47.61m, -122.33m, 30).Stores.Select(s => s.StoreId));
            var availability = stores.GetNearbyStoresWithAvailability(45.52m, -122.68m, new[] { new TransactionItem { ProductId = Scarf } }).Stores;
            Assert.Equal("S003", availability[0].StoreId);
            Assert.Equal(7m, availability[0].ProductAvailabilities.Single().AvailableQuantity);
            // Quantities come back in request order.
            Assert.Equal(new[] { 6m, 7m }, stores.GetListingAvailableQuantities(new[] { Belt, Scarf }).ListingAvailableQuantities.Select(q => q.AvailableQuantity));
            // Zero coordinates with radius 10 give two errors.
            Assert.Equal(2, stores.GetNearbyStores(0m, 0m, 10).Errors.Count);
        }
    }
}
