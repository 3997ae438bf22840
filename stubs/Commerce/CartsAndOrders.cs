// Stand-in for the commerce framework's cart and order services and contact factory: each provider call runs its
// named pipeline, whose processors (part 005's, or a test's) fill the result.
using System.Collections.Generic;
using Sitecore.Analytics.Tracking;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Orders;

namespace Sitecore.Commerce.Services.Orders
{
    public class GetVisitorOrderRequest : ServiceProviderRequest
    {
        public GetVisitorOrderRequest(string orderId, string customerId, string shopName)
        {
            this.OrderID = orderId;
            this.CustomerId = customerId;
            this.ShopName = shopName;
        }

        public string OrderID { get; private set; }

        public string CustomerId { get; private set; }
    }

    public class VisitorOrderResult : ServiceProviderResult
    {
        public Order Order { get; set; }
    }

    public class GetVisitorOrderResult : VisitorOrderResult
    {
    }

    public class SubmitVisitorOrderRequest : ServiceProviderRequest
    {
        public SubmitVisitorOrderRequest(Cart cart)
        {
            this.Cart = cart;
            this.ShopName = cart?.ShopName;
        }

        public Cart Cart { get; private set; }
    }

    public class SubmitVisitorOrderResult : VisitorOrderResult
    {
        public Cart CartWithErrors { get; set; }
    }

    public class GetVisitorOrdersRequest : ServiceProviderRequest
    {
        public GetVisitorOrdersRequest(string customerId, string shopName)
        {
            this.CustomerID = customerId;
            this.ShopName = shopName;
        }

        public string CustomerID { get; private set; }
    }

    public class GetVisitorOrdersResult : ServiceProviderResult
    {
        public IList<OrderHeader> OrderHeaders { get; set; }
    }

    public class GetAvailableRegionsRequest : ServiceProviderRequest
    {
        public GetAvailableRegionsRequest(string countryCode)
        {
            this.CountryCode = countryCode;
        }

        public string CountryCode { get; private set; }
    }

    public class GetAvailableRegionsResult : ServiceProviderResult
    {
        public Dictionary<string, string> AvailableRegions { get; set; }
    }

    public partial class OrderServiceProvider
    {
        public virtual GetVisitorOrderResult GetVisitorOrder(GetVisitorOrderRequest request)
        {
            return this.RunPipeline<GetVisitorOrderRequest, GetVisitorOrderResult>("commerce.orders.getVisitorOrder", request);
        }

        public virtual SubmitVisitorOrderResult SubmitVisitorOrder(SubmitVisitorOrderRequest request)
        {
            return this.RunPipeline<SubmitVisitorOrderRequest, SubmitVisitorOrderResult>("commerce.orders.submitVisitorOrder", request);
        }

        public virtual GetVisitorOrdersResult GetVisitorOrders(GetVisitorOrdersRequest request)
        {
            return this.RunPipeline<GetVisitorOrdersRequest, GetVisitorOrdersResult>("commerce.orders.getVisitorOrders", request);
        }

        public virtual GetAvailableRegionsResult GetAvailableRegions(GetAvailableRegionsRequest request)
        {
            return this.RunPipeline<GetAvailableRegionsRequest, GetAvailableRegionsResult>("commerce.orders.getAvailableRegions", request);
        }
    }
}

namespace Sitecore.Commerce.Services.Carts
{
    public class LoadCartRequest : ServiceProviderRequest
    {
        public LoadCartRequest(string shopName, string cartId, string userId)
        {
            this.ShopName = shopName;
            this.CartId = cartId;
            this.UserId = userId;
        }

        public string CartId { get; private set; }

        public string UserId { get; private set; }
    }

    public class CartResult : ServiceProviderResult
    {
        public Cart Cart { get; set; }
    }

    /// <summary>
    /// A request about a cart; it runs in the cart's shop.
    /// </summary>
    public class CartRequestWithCart : ServiceProviderRequest
    {
        public CartRequestWithCart(Cart cart)
        {
            this.Cart = cart;
            this.ShopName = cart?.ShopName;
        }

        public Cart Cart { get; private set; }
    }

    public class AddCartLinesRequest : CartRequestWithCart
    {
        public AddCartLinesRequest(Cart cart, IEnumerable<CartLine> lines) : base(cart)
        {
            this.Lines = lines;
        }

        public IEnumerable<CartLine> Lines { get; private set; }
    }

    public class UpdateCartLinesRequest : AddCartLinesRequest
    {
        public UpdateCartLinesRequest(Cart cart, IEnumerable<CartLine> lines) : base(cart, lines)
        {
        }
    }

    public class RemoveCartLinesRequest : AddCartLinesRequest
    {
        public RemoveCartLinesRequest(Cart cart, IEnumerable<CartLine> lines) : base(cart, lines)
        {
        }
    }

    public class MergeCartRequest : CartRequestWithCart
    {
        public MergeCartRequest(Cart fromCart, Cart toCart) : base(toCart)
        {
            this.FromCart = fromCart;
        }

        public Cart FromCart { get; private set; }

        public Cart ToCart
        {
            get { return this.Cart; }
        }
    }

    public class AddShippingInfoRequest : CartRequestWithCart
    {
        public AddShippingInfoRequest(Cart cart, List<ShippingInfo> shippings) : base(cart)
        {
            this.ShippingInfo = shippings;
        }

        public List<ShippingInfo> ShippingInfo { get; private set; }
    }

    public class AddShippingInfoResult : CartResult
    {
        public List<ShippingInfo> ShippingInfo { get; set; }
    }

    public class UpdatePartiesRequest : CartRequestWithCart
    {
        public UpdatePartiesRequest(Cart cart, List<Party> parties) : base(cart)
        {
            this.Parties = parties;
        }

        public List<Party> Parties { get; private set; }
    }

    public class UpdatePartiesResult : CartResult
    {
    }

    public class CartServiceProvider : ServiceProvider
    {
        public virtual CartResult LoadCart(LoadCartRequest request)
        {
            return this.RunPipeline<LoadCartRequest, CartResult>("commerce.carts.loadCart", request);
        }

        public virtual CartResult AddCartLines(AddCartLinesRequest request)
        {
            return this.RunPipeline<AddCartLinesRequest, CartResult>("commerce.carts.addCartLines", request);
        }

        public virtual CartResult UpdateCartLines(UpdateCartLinesRequest request)
        {
            return this.RunPipeline<UpdateCartLinesRequest, CartResult>("commerce.carts.updateCartLines", request);
        }

        public virtual CartResult RemoveCartLines(RemoveCartLinesRequest request)
        {
            return this.RunPipeline<RemoveCartLinesRequest, CartResult>("commerce.carts.removeCartLines", request);
        }

        public virtual CartResult MergeCart(MergeCartRequest request)
        {
            return this.RunPipeline<MergeCartRequest, CartResult>("commerce.carts.mergeCart", request);
        }

        public virtual AddShippingInfoResult AddShippingInfo(AddShippingInfoRequest request)
        {
            return this.RunPipeline<AddShippingInfoRequest, AddShippingInfoResult>("commerce.carts.addShippingInfo", request);
        }

        public virtual UpdatePartiesResult UpdateParties(UpdatePartiesRequest request)
        {
            return this.RunPipeline<UpdatePartiesRequest, UpdatePartiesResult>("commerce.carts.updateParties", request);
        }
    }
}

namespace Sitecore.Commerce.Contacts
{
    public class ContactFactory
    {
        /// <summary>
        /// The current visitor's user id: the context user's name.
        /// </summary>
        public virtual string GetUserId()
        {
            return Context.User.Name;
        }

        /// <summary>
        /// A known contact's identifier, else the contact id.
        /// </summary>
        public virtual string GetUserId(Contact contact)
        {
            return string.IsNullOrEmpty(contact.Identifier) ? contact.ContactId.ToString("N") : contact.Identifier;
        }
    }
}
