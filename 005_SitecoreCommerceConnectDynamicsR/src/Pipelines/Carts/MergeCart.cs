namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;

    using Sitecore.Commerce.Connect.CommerceServer;
    using Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService;
    using Sitecore.Commerce.Connect.DynamicsRetail.Utilities;
    using Sitecore.Commerce.Entities.Carts;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services.Carts;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Security.Accounts;

    /// <summary>
    /// Defines the logic for merging carts in or gifting carts to a DynamicsRetail site.
    /// </summary>
    public class MergeCart : DynamicsCartProcessor
    {
        /// <summary>
        /// Process a request to merge a guest shopping cart into a registered customer's shopping cart or
        /// gifting one authenticated customer's shopping cart to another.  
        /// If a customer signs in to a shop, and the customer had already shopped and had a cart before,
        /// then it may be necessary to merge the current guest cart with the signed-in customer's saved cart.
        /// Gifting a shopping cart is the act of one customer putting items in another customer's cart.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            // Ensure that arguments are of the previewed type.
            MergeCartRequest request;
            CartResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                Assert.IsNotNull(request.FromCart, "request.FromCart");
                Assert.IsNotNullOrEmpty(request.FromCart.ExternalId, "request.FromCart.ExternalId");
                // Only FromCart.ExternalId and ToCart.UserId are sent to the service.
                Assert.IsNotNullOrEmpty(request.ToCart.UserId, "request.ToCart.UserId");

                // Guests cannot merge. The result is a failure with no cart, and the service is
                // never called.
                if (!User.Current.IsAuthenticated)
                {
                    // The customer is not logged in at DynamicsRetail so this operation is illegal
                    result.Cart = null;
                    result.Success = false;
                    result.SystemMessages.Add(PipelineUtility.CreateMessage(Translate.Text("User is not authorized to merge shopping carts. This operation is only valid for a signed-in user")));
                }
                else
                {
                    using (var channel = this.GetClient())
                    {
                        // Merge the carts
                        var response = channel.MergeCarts(
                            request.FromCart.ExternalId,
                            request.ToCart.UserId,
                            ShoppingCartDataLevel.All);

                        result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                        if (result.Success)
                        {
                            // The merged cart is built with ToCart's user, shop and customer, so
                            // it belongs to the signed-in shopper.
                            result.Cart = (Cart)this.TranslateShoppingCartToEntity(response.ShoppingCart, result, request.ToCart.UserId, request.ToCart.ShopName, request.ToCart.CustomerId);

                            // We should clear any set cookies here due to the user being logged in now
                            // and subsequent cookies being set needing to be overwritten
                            CookieManager.ClearResponseCookies();
                            // Clearing must come first so no guest cookie values survive. The flag
                            // is false because only signed-in users reach here.
                            CookieManager.SetResponseCookies(false, result.Cart.ExternalId, result.Cart.UserId);
                        }
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // Failures from the asserts and the service lookups end up here. The result cart
                // is not set in these cases.
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (CommerceContextItemNotFoundException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }
            catch (global::CommerceServer.Core.EntityDoesNotExistException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            base.Process(args);
        }
    }
}
