// Stand-in for the catalog-server connector's cart and order services (Sitecore.Commerce.Connect.CommerceServer.Orders):
// the providers, whose promotion-code calls run their named pipelines, and the requests of those pipelines.
using Sitecore.Commerce.Connect.CommerceServer.Orders.Pipelines;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Commerce.Services.Orders;

namespace Sitecore.Commerce.Connect.CommerceServer.Orders
{
    public class CommerceCartServiceProvider : CartServiceProvider
    {
        public virtual AddPromoCodeResult AddPromoCode(AddPromoCodeRequest request)
        {
            return this.RunPipeline<AddPromoCodeRequest, AddPromoCodeResult>("commerce.carts.addPromoCode", request);
        }

        public virtual RemovePromoCodeResult RemovePromoCode(RemovePromoCodeRequest request)
        {
            return this.RunPipeline<RemovePromoCodeRequest, RemovePromoCodeResult>("commerce.carts.removePromoCode", request);
        }
    }

    public class CommerceOrderServiceProvider : OrderServiceProvider
    {
    }
}

namespace Sitecore.Commerce.Connect.CommerceServer.Orders.Pipelines
{
    public class AddPromoCodeRequest : CartRequestWithCart
    {
        public AddPromoCodeRequest(Cart cart, string promoCode) : base(cart)
        {
            this.PromoCode = promoCode;
        }

        public string PromoCode { get; private set; }
    }

    public class AddPromoCodeResult : CartResult
    {
    }

    public class RemovePromoCodeRequest : AddPromoCodeRequest
    {
        public RemovePromoCodeRequest(Cart cart, string promoCode) : base(cart, promoCode)
        {
        }
    }

    public class RemovePromoCodeResult : CartResult
    {
    }

    /// <summary>
    /// Loads the user's cart of that name (the cart id is left to the loading pipeline).
    /// </summary>
    public class LoadCartByNameRequest : LoadCartRequest
    {
        public LoadCartByNameRequest(string shopName, string cartName, string userId) : base(shopName, null, userId)
        {
            this.CartName = cartName;
        }

        public string CartName { get; private set; }
    }
}
