// Stand-in for the commerce framework's payment, shipping, gift-card, inventory, loyalty, price and wish-list services:
// the requests and results of their pipelines, and providers whose calls run those pipelines.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.GiftCards;
using Sitecore.Commerce.Entities.Inventory;
using Sitecore.Commerce.Entities.LoyaltyPrograms;
using Sitecore.Commerce.Entities.Payments;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Commerce.Entities.Shipping;
using Sitecore.Commerce.Entities.WishLists;

namespace Sitecore.Commerce.Services.Payments
{
    public class GetPaymentMethodsRequest : ServiceProviderRequest
    {
        public GetPaymentMethodsRequest(string shopName)
        {
            this.ShopName = shopName;
        }
    }

    public class GetPaymentMethodsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<PaymentMethod> PaymentMethods { get; set; }
    }

    public class GetPaymentOptionsRequest : ServiceProviderRequest
    {
        public GetPaymentOptionsRequest(string shopName)
        {
            this.ShopName = shopName;
        }
    }

    public class GetPaymentOptionsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<PaymentOption> PaymentOptions { get; set; }
    }

    public class PaymentServiceProvider : ServiceProvider
    {
        public virtual GetPaymentMethodsResult GetPaymentMethods(GetPaymentMethodsRequest request)
        {
            return this.RunPipeline<GetPaymentMethodsRequest, GetPaymentMethodsResult>("commerce.payments.getPaymentMethods", request);
        }

        public virtual GetPaymentOptionsResult GetPaymentOptions(GetPaymentOptionsRequest request)
        {
            return this.RunPipeline<GetPaymentOptionsRequest, GetPaymentOptionsResult>("commerce.payments.getPaymentOptions", request);
        }
    }
}

namespace Sitecore.Commerce.Services.Shipping
{
    public class GetShippingOptionsRequest : ServiceProviderRequest
    {
        public GetShippingOptionsRequest(Cart cart)
        {
            this.Cart = cart;
            this.ShopName = cart?.ShopName;
        }

        public Cart Cart { get; private set; }
    }

    public class GetShippingOptionsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<ShippingOption> ShippingOptions { get; set; }

        public ReadOnlyCollection<LineShippingOption> LineShippingPreferences { get; set; }
    }

    public class GetShippingMethodsRequest : ServiceProviderRequest
    {
        public GetShippingMethodsRequest(ShippingOption shippingOption, Party party, Cart cart)
        {
            this.ShippingOption = shippingOption;
            this.Party = party;
            this.Cart = cart;
        }

        public ShippingOption ShippingOption { get; private set; }

        public Party Party { get; private set; }

        public Cart Cart { get; private set; }
    }

    public class GetShippingMethodsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<ShippingMethod> ShippingMethods { get; set; }

        public ReadOnlyCollection<ShippingMethodPerItem> ShippingMethodsPerItem { get; set; }
    }

    public class ShippingServiceProvider : ServiceProvider
    {
        public virtual GetShippingOptionsResult GetShippingOptions(GetShippingOptionsRequest request)
        {
            return this.RunPipeline<GetShippingOptionsRequest, GetShippingOptionsResult>("commerce.shipping.getShippingOptions", request);
        }

        public virtual GetShippingMethodsResult GetShippingMethods(GetShippingMethodsRequest request)
        {
            return this.RunPipeline<GetShippingMethodsRequest, GetShippingMethodsResult>("commerce.shipping.getShippingMethods", request);
        }
    }
}

namespace Sitecore.Commerce.Services.GiftCards
{
    public class GetGiftCardRequest : ServiceProviderRequest
    {
        public GetGiftCardRequest(string giftCardId, string shopName)
        {
            this.GiftCardId = giftCardId;
            this.ShopName = shopName;
        }

        public string GiftCardId { get; private set; }
    }

    public class GetGiftCardResult : ServiceProviderResult
    {
        public GiftCard GiftCard { get; set; }
    }
}

namespace Sitecore.Commerce.Services.Inventory
{
    public class StockStatusForIndexingRequest : GetStockInformationRequest
    {
        public StockStatusForIndexingRequest(string shopName, IEnumerable<InventoryProduct> products) : base(shopName, products, StockDetailsLevel.Status)
        {
        }
    }

    public class StockStatusForIndexingResult : ServiceProviderResult
    {
        public IEnumerable<IndexStockInformation> IndexStockInformation { get; set; }
    }
}

namespace Sitecore.Commerce.Services.LoyaltyPrograms
{
    public class GetLoyaltyCardsRequest : ServiceProviderRequest
    {
        public GetLoyaltyCardsRequest(string userId, string shopName, string cardId)
        {
            this.UserId = userId;
            this.ShopName = shopName;
            this.CardId = cardId;
        }

        public string UserId { get; private set; }

        public string CardId { get; private set; }
    }

    public class GetLoyaltyCardsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<LoyaltyCard> LoyaltyCards { get; set; }
    }

    public class GetLoyaltyCardTransactionsRequest : ServiceProviderRequest
    {
        public GetLoyaltyCardTransactionsRequest(LoyaltyCard loyaltyCard)
        {
            this.LoyaltyCard = loyaltyCard;
        }

        public LoyaltyCard LoyaltyCard { get; private set; }
    }

    public class GetLoyaltyCardTransactionsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<LoyaltyCardTransaction> LoyaltyCardTransactions { get; set; }
    }

    public class JoinLoyaltyProgramRequest : ServiceProviderRequest
    {
        public JoinLoyaltyProgramRequest(string userId, string shopName, string programId)
        {
            this.UserId = userId;
            this.ShopName = shopName;
            this.ProgramId = programId;
        }

        public string UserId { get; private set; }

        public string ProgramId { get; private set; }
    }

    public class JoinLoyaltyProgramResult : ServiceProviderResult
    {
        public LoyaltyCard LoyaltyCard { get; set; }
    }

    public class LoyaltyProgramServiceProvider : ServiceProvider
    {
    }
}

namespace Sitecore.Commerce.Services.Prices
{
    public class GetProductPricesRequest : ServiceProviderRequest
    {
        public GetProductPricesRequest(string productId, string userId)
        {
            this.ProductId = productId;
            this.UserId = userId;
        }

        public string ProductId { get; private set; }

        public string UserId { get; private set; }

        public DateTime DateTime { get; set; }
    }

    public class GetProductBulkPricesRequest : ServiceProviderRequest
    {
        public GetProductBulkPricesRequest(IEnumerable<string> productIds)
        {
            this.ProductIds = productIds;
        }

        public IEnumerable<string> ProductIds { get; private set; }
    }

    public class GetProductPricesResult : ServiceProviderResult
    {
        public Dictionary<string, Price> Prices { get; } = new Dictionary<string, Price>();
    }

    public class GetProductBulkPricesResult : GetProductPricesResult
    {
    }
}

namespace Sitecore.Commerce.Services.WishLists
{
    public class CreateWishListRequest : ServiceProviderRequest
    {
        public CreateWishListRequest(string userId, string wishListName, string shopName)
        {
            this.UserId = userId;
            this.WishListName = wishListName;
            this.ShopName = shopName;
        }

        public string UserId { get; private set; }

        public string WishListName { get; private set; }
    }

    public class GetWishListRequest : ServiceProviderRequest
    {
        public GetWishListRequest(string userId, string wishListId, string shopName)
        {
            this.UserId = userId;
            this.WishListId = wishListId;
            this.ShopName = shopName;
        }

        public string UserId { get; private set; }

        public string WishListId { get; private set; }
    }

    public class GetWishListsRequest : ServiceProviderRequest
    {
        public GetWishListsRequest(string userId, string shopName)
        {
            this.UserId = userId;
            this.ShopName = shopName;
        }

        public string UserId { get; private set; }
    }

    /// <summary>
    /// A request about a wish list; it runs in the list's shop.
    /// </summary>
    public class WishListRequestWithWishList : ServiceProviderRequest
    {
        public WishListRequestWithWishList(WishList wishList)
        {
            this.WishList = wishList;
            this.ShopName = wishList?.ShopName;
        }

        public WishList WishList { get; private set; }
    }

    public class UpdateWishListRequest : WishListRequestWithWishList
    {
        public UpdateWishListRequest(WishList wishList) : base(wishList)
        {
        }
    }

    public class DeleteWishListRequest : WishListRequestWithWishList
    {
        public DeleteWishListRequest(WishList wishList) : base(wishList)
        {
        }
    }

    public class AddLinesToWishListRequest : WishListRequestWithWishList
    {
        public AddLinesToWishListRequest(WishList wishList, IEnumerable<WishListLine> lines) : base(wishList)
        {
            this.Lines = lines;
        }

        public IEnumerable<WishListLine> Lines { get; private set; }
    }

    public class UpdateWishListLinesRequest : AddLinesToWishListRequest
    {
        public UpdateWishListLinesRequest(WishList wishList, IEnumerable<WishListLine> lines) : base(wishList, lines)
        {
        }
    }

    public class RemoveWishListLinesRequest : WishListRequestWithWishList
    {
        public RemoveWishListLinesRequest(WishList wishList, IEnumerable<string> lineIds) : base(wishList)
        {
            this.LineIds = lineIds;
        }

        public IEnumerable<string> LineIds { get; private set; }
    }

    public class WishListResult : ServiceProviderResult
    {
        public WishList WishList { get; set; }
    }

    public class CreateWishListResult : WishListResult
    {
    }

    public class GetWishListResult : WishListResult
    {
    }

    public class UpdateWishListResult : WishListResult
    {
    }

    public class DeleteWishListResult : WishListResult
    {
    }

    public class GetWishListsResult : ServiceProviderResult
    {
        public ReadOnlyCollection<WishListHeader> WishLists { get; set; }
    }

    public class AddLinesToWishListResult : WishListResult
    {
        public ReadOnlyCollection<WishListLine> AddedLines { get; set; }
    }

    public class UpdateWishListLinesResult : WishListResult
    {
        public ReadOnlyCollection<WishListLine> UpdatedLines { get; set; }
    }

    public class RemoveWishListLinesResult : WishListResult
    {
        public ReadOnlyCollection<WishListLine> RemovedLines { get; set; }
    }
}
