/*
 * A visitor order submission request that also carries the user's email, which the constructor
 * requires to be neither null nor empty.
 */
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.Orders
{
    public class SubmitVisitorOrderRequest : Sitecore.Commerce.Services.Orders.SubmitVisitorOrderRequest
    {
        public SubmitVisitorOrderRequest(Cart cart, string userEmail)
            : base(cart)
        {
            Assert.IsNotNullOrEmpty(userEmail, "userEmail");

            this.UserEmail = userEmail;
        }

        public string UserEmail { get; set; }
    }
}
