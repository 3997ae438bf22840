using Sitecore.Commerce.Entities.Carts;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Payments
{
    /// <summary>
    /// Defines a GetPaymentOptions Request.
    /// </summary>
    public class GetPaymentOptionsRequest : Sitecore.Commerce.Services.Payments.GetPaymentOptionsRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPaymentOptionsRequest"/> class.
        /// </summary>
        /// <param name="shopName">The shop name.</param>
        /// <param name="cart">The cart.</param>
        public GetPaymentOptionsRequest(string shopName, Cart cart) : base(shopName)
        {
            // A null cart is rejected at construction, so Cart is non-null unless later set to
            // null.
            Assert.ArgumentNotNull(cart, "cart");
            this.Cart = cart;
        }

        /// <summary>
        /// Gets or sets the cart.
        /// </summary>
        public Cart Cart { get; set; }
    }
}
