namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    using Microsoft.Dynamics.Commerce.Runtime.Client;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Controllers;
    using Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models;

    /// <summary>
    /// The checkout controller with what the transaction service adds: a cart's shipping address and method, taking
    /// the cart and customer ids as arguments, and the channel configuration.
    /// </summary>
    public class ExtendedCheckoutController : CheckoutController
    {
        /// <summary>
        /// Makes the address the cart's shipping address, keeping the cart's delivery mode.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="shippingAddress">The shipping address.</param>
        /// <param name="dataLevel">The data level of the returned cart.</param>
        /// <param name="productValidator">The product validator.</param>
        /// <param name="searchEngine">The search engine.</param>
        /// <returns>The updated cart.</returns>
        public virtual ShoppingCart UpdateOrderShippingAddress(string cartId, string customerId, Address shippingAddress, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            ShoppingCart cart = this.GetShoppingCart(cartId, customerId, ShoppingCartDataLevel.Extended, productValidator, searchEngine);
            SelectedDeliveryOption selectedDeliveryOption = new SelectedDeliveryOption { CustomAddress = shippingAddress, DeliveryModeId = cart.DeliveryModeId };
            return this.SetOrderDeliveryOption(cartId, customerId, selectedDeliveryOption, productValidator, searchEngine, dataLevel);
        }

        /// <summary>
        /// Applies the selected delivery option to the whole cart.
        /// </summary>
        /// <param name="cartId">The cart id.</param>
        /// <param name="customerId">The customer id.</param>
        /// <param name="selectedDeliveryOption">The selected delivery option.</param>
        /// <param name="dataLevel">The data level of the returned cart.</param>
        /// <param name="productValidator">The product validator.</param>
        /// <param name="searchEngine">The search engine.</param>
        /// <returns>The updated cart.</returns>
        public virtual ShoppingCart UpdateOrderShippingMethod(string cartId, string customerId, SelectedDeliveryOption selectedDeliveryOption, ShoppingCartDataLevel dataLevel, IProductValidator productValidator, ISearchEngine searchEngine)
        {
            return this.SetOrderDeliveryOption(cartId, customerId, selectedDeliveryOption, productValidator, searchEngine, dataLevel);
        }

        /// <summary>
        /// Gets the configuration of the runtime's channel, the one the channel service reports.
        /// </summary>
        /// <returns>The channel configuration.</returns>
        public virtual ChannelConfiguration GetChannelConfiguration()
        {
            return ChannelManager.Create(CrtUtilities.GetCommerceRuntime()).GetChannelConfiguration();
        }
    }
}
