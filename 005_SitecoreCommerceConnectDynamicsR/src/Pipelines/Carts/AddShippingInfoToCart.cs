/*
 * Sends a cart's chosen shipping options to the Dynamics checkout service and turns the returned
 * shopping cart back into a commerce cart. Process checks the request and then takes one of two
 * paths. When items are not delivered individually, it builds one order-level delivery option from
 * the first shipping entry. Otherwise it builds one line delivery option per shipping entry.
 * FillSelectedShippingOption fills each option from its entry's shipping option type. On success
 * the translated cart keeps the request's shipping method names; on failure the request cart is
 * returned carrying basket errors, and an ArgumentException raised in the body becomes a failure
 * message.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    using System;
    using System.Linq;
    using CheckoutService;
    using Entities;
    using Commerce.Connect.CommerceServer.Orders.Models;
    using Commerce.Entities.Carts;
    using Commerce.Entities.Shipping;
    using Sitecore.Diagnostics;
    using Services;
    using Services.Carts;
    using Commerce.Pipelines;
    using Commerce.Services.Carts;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Stores;
    using CommerceShippingInfo = Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts.CommerceShippingInfo;

    public class AddShippingInfoToCart : DynamicsPipelineServiceProcessor<IExtendedCheckoutServiceChannel>
    {
        /// <summary>
        /// The factory is kept for FillSelectedShippingOption, which uses it to create the
        /// StoreAvailability entity needed for store pickup.
        /// </summary>
        public AddShippingInfoToCart(IEntityFactory entityFactory)
        {
            this.EntityFactory = entityFactory;
        }

        /// <summary>
        /// Gets the entity factory.
        /// </summary>
        public IEntityFactory EntityFactory { get; private set; }

        public override void Process(ServicePipelineArgs args)
        {
            AddShippingInformationRequest request;
            AddShippingInfoResult result;

            // ReSharper disable once MaximumChainedReferences
            PipelineUtility.ValidateArguments(args, out request, out result);
            try
            {
                Assert.IsNotNull(request.Cart, "request.Cart");
                Assert.IsNotNullOrEmpty(request.Cart.UserId, "request.Cart.UserId");
                Assert.IsNotNull(request.ShippingInfo, "request.ShippingInfo");
                Assert.IsNotNull(request.OrderShippingOptionType, "request.OrderShippingOptionType");

                var cart = request.Cart;
                // The service identifies the cart by its external id together with the customer
                // account number derived from the cart's user id.
                var customerAccountNumber = this.GetCustomerAccountNumber(cart.UserId);
                var shoppingCartId = cart.ExternalId;

                var shippingOptionType = request.OrderShippingOptionType;

                using (var client = this.GetClient())
                {
                    Commerce.Connect.DynamicsRetail.CheckoutService.ShoppingCartResponse response;
                    // Every option type other than DeliverItemsIndividually takes the order-level
                    // path, where only the first shipping entry is read and any later entries are
                    // ignored.
                    if (!shippingOptionType.Value.Equals(ShippingOptionType.DeliverItemsIndividually.Value))
                    {
                        var defaultShippingInfo = request.ShippingInfo.FirstOrDefault() as CommerceShippingInfo;

                        var deliveryOption = new SelectedDeliveryOption();
                        this.FillSelectedShippingOption(defaultShippingInfo, deliveryOption, request, result);

                        response = client.SetOrderDeliveryOptionExtended(shoppingCartId, customerAccountNumber, deliveryOption, CheckoutService.ShoppingCartDataLevel.All);
                    }
                    else
                    {
                        var lineDeliveryOptions = new System.Collections.Generic.List<Commerce.Connect.DynamicsRetail.CheckoutService.SelectedLineDeliveryOption>();
                        foreach (var lineShippingInfo in request.ShippingInfo)
                        {
                            // Each line option targets only the first line id of its shipping
                            // entry, so an entry listing several lines sets the delivery for just
                            // one of them.
                            var lineDeliveryOption = new Commerce.Connect.DynamicsRetail.CheckoutService.SelectedLineDeliveryOption { LineId = lineShippingInfo.LineIDs.FirstOrDefault() };
                            // The line option is passed where a SelectedDeliveryOption is
                            // expected, so the same filling rules apply to order-level and
                            // line-level options.
                            this.FillSelectedShippingOption(lineShippingInfo as CommerceShippingInfo, lineDeliveryOption, request, result);
                            lineDeliveryOptions.Add(lineDeliveryOption);
                        }

                        response = client.SetLineDeliveryOptionsExtended(shoppingCartId, customerAccountNumber, lineDeliveryOptions.ToArray(), CheckoutService.ShoppingCartDataLevel.All);
                    }


                    // Success depends on what HandleResponseErrors makes of the response's error
                    // list, and that flag picks which of the two branches below runs.
                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);
                    if (result.Success)
                    {
                        var commerceCart = this.TranslateShoppingCartToEntity(response.ShoppingCart, result, 
                                                                              cart.UserId, cart.ShopName, cart.CustomerId);

                        // Each translated shipping entry takes its ShippingMethodName from the
                        // request entry with the same method id, compared ignoring case, so
                        // "Ground" matches "ground"; entries without a match keep their translated
                        // name.
                        foreach (CommerceShippingInfo shipping in commerceCart.Shipping)
                        {
                            CommerceShippingInfo selectedShipping =
                                request.ShippingInfo.FirstOrDefault(rs => rs.ShippingMethodID.Equals(shipping.ShippingMethodID, StringComparison.OrdinalIgnoreCase))
                                as CommerceShippingInfo;
                            if (selectedShipping != null)
                            {
                                shipping.ShippingMethodName = selectedShipping.ShippingMethodName;
                            }
                        }
                        
                        result.Cart = commerceCart;
                        result.ShippingInfo = result.Cart.Shipping.ToList();
                        // The basket error property is cleared on the request cart, while the cart
                        // handed back in result is the newly translated one.
                        cart.SetPropertyValue("_Basket_Errors", null);
                    }
                    else
                    {
                        // On failure no translation happens: the request cart is returned with
                        // basket errors built from the messages gathered so far.
                        cart.SetPropertyValue("_Basket_Errors", PipelineUtility.CreateBasketErrors(result.SystemMessages));
                        result.Cart = cart;
                    }
                }
            }
            catch (ArgumentException argumentException)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(argumentException));
            }

            // Reached both after a completed call and after an ArgumentException has been turned
            // into a message.
            base.Process(args);
        }

        /// <summary>
        /// The fill selected shipping option.
        /// </summary>
        /// <param name="shipping">The shipping.</param>
        /// <param name="shippingOption">The shipping option.</param>
        /// <param name="request">The request.</param>
        /// <param name="result">The result.</param>
        protected virtual void FillSelectedShippingOption(CommerceShippingInfo shipping, CheckoutService.SelectedDeliveryOption shippingOption, 
                                                          AddShippingInformationRequest request, AddShippingInfoResult result)
        {
            // Both ids are set for every option type before any type-specific field, so even an
            // unrecognised type still sends a delivery mode and preference.
            shippingOption.DeliveryModeId = shipping.ShippingMethodID;

            Assert.IsNotNull(shipping.ShippingOptionType.Name, "Shipping option name can not be null or empty");
            shippingOption.DeliveryPreferenceId = shipping.ShippingOptionType.Name;

            // The party is found by matching its ExternalId to the entry's PartyID; it is null
            // when none matches or the match is not a CommerceParty, and only pickup and
            // ship-to-address require it.
            CommerceParty shippingParty = request.Cart.Parties.FirstOrDefault(a => a.ExternalId == shipping.PartyID) as CommerceParty;
            ShippingOptionType shippingOptionType = shipping.ShippingOptionType;

            int value = shippingOptionType.Value;
            // For example, PickupFromStore fills StoreAddress, ShipToAddress fills CustomAddress
            // and ElectronicDelivery fills the email fields; any other type leaves all three
            // untouched.
            if (value.Equals(ShippingOptionType.PickupFromStore.Value))
            {
                Assert.IsNotNull(shippingParty, "Shipping address can not be null");
                // The store is expressed as a StoreAvailability whose address and external id come
                // from the shipping party, then translated into the service's
                // StoreProductAvailability.
                var storeAvailability = EntityFactory.Create<StoreAvailability>("StoreAvailability");
                storeAvailability.Address = shippingParty;
                storeAvailability.ExternalId = shippingParty.ExternalId;
                shippingOption.StoreAddress = (StoreProductAvailability)this.TranslateEntityToStoreAvailability(storeAvailability, new StoreProductAvailability(), result);
            }
            else if (value.Equals(ShippingOptionType.ShipToAddress.Value))
            {
                Assert.IsNotNull(shippingParty, "Shipping address can not be null");
                shippingOption.CustomAddress = (Address)this.TranslateEntityToAddress(shippingParty, new Address(), result);
            }
            else if (shippingOptionType.Value.Equals(ShippingOptionType.ElectronicDelivery.Value))
            {
                // Only the email address is required; the email content is copied as given, even
                // when null.
                Assert.IsNotNullOrEmpty(shipping.ElectronicDeliveryEmail, "Delivery email can not be null");
                shippingOption.ElectronicDeliveryEmail = shipping.ElectronicDeliveryEmail;
                shippingOption.ElectronicDeliveryEmailContent = shipping.ElectronicDeliveryEmailContent;
            }
        }
    }
}
