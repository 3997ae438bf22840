// Stand-in for the commerce framework's cart loading, visitor order lookup and contact factory: each provider call
// runs its named pipeline, whose processors (part 005's, or a test's) fill the result.
using Sitecore.Analytics.Tracking;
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
            this.Shop = shopName;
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

    public partial class OrderServiceProvider
    {
        public virtual GetVisitorOrderResult GetVisitorOrder(GetVisitorOrderRequest request)
        {
            return this.RunPipeline<GetVisitorOrderRequest, GetVisitorOrderResult>("commerce.orders.getVisitorOrder", request);
        }
    }
}

namespace Sitecore.Commerce.Services.Carts
{
    public class LoadCartRequest : ServiceProviderRequest
    {
        public LoadCartRequest(string shopName, string cartId, string userId)
        {
            this.Shop = shopName;
            this.CartId = cartId;
            this.UserId = userId;
        }

        public string ShopName
        {
            get { return this.Shop; }
        }

        public string CartId { get; private set; }

        public string UserId { get; private set; }
    }

    public class CartResult : ServiceProviderResult
    {
        public Cart Cart { get; set; }
    }

    public class CartServiceProvider : ServiceProvider
    {
        public virtual CartResult LoadCart(LoadCartRequest request)
        {
            return this.RunPipeline<LoadCartRequest, CartResult>("commerce.carts.loadCart", request);
        }
    }
}

namespace Sitecore.Commerce.Contacts
{
    public class ContactFactory
    {
        /// <summary>
        /// A known contact's identifier, else the contact id.
        /// </summary>
        public virtual string GetUserId(Contact contact)
        {
            return string.IsNullOrEmpty(contact.Identifier) ? contact.ContactId.ToString("N") : contact.Identifier;
        }
    }
}
