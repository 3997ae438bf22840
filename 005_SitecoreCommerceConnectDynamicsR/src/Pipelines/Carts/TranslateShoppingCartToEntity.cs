/*
 * Turns a dynamic shopping-cart object into a CommerceCart entity. Translate runs the base
 * translation first, then copies identifiers from the request and the cart and builds the totals
 * by parsing currency-formatted strings. It then gathers parties, shipping entries, lines and
 * discount adjustments in local lists and assigns them as read-only collections at the end.
 * Addresses and cart items are translated by the named pipelines translate.addressToEntity and
 * translate.shoppingCartItemToEntity. A cart-level shipping address or delivery mode takes
 * precedence: the per-line address or delivery mode is used only when the cart has none.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Prices;
using CommerceShippingInfo = Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts.CommerceShippingInfo;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    public class TranslateShoppingCartToEntity : TranslateDynamicsToEntity<TranslateShoppingCartToEntityRequest, TranslateShoppingCartToEntityResult, CommerceCart>
    {
        public TranslateShoppingCartToEntity(IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        protected override void Translate(TranslateShoppingCartToEntityRequest request, dynamic source, CommerceCart destination)
        {
            // The cast to object is required, because C# rejects a base access whose call would
            // need dynamic dispatch, and a dynamic argument would cause exactly that.
            base.Translate(request, (object)source, destination);

            dynamic shoppingCart = source;
            destination.UserId = request.UserId;
            destination.CustomerId = request.CustomerId;
            destination.ShopName = request.ShopName;
            destination.ExternalId = shoppingCart.CartId;
            destination.CartType = shoppingCart.CartType.ToString(CultureInfo.InvariantCulture);
            destination.Name = shoppingCart.Name;
            destination.IsLocked = false;
            // The request errors are stored only when there is at least one, so a null or empty
            // collection stores null.
            destination.SetPropertyValue("_Basket_Errors", request.ResponseErrors != null && request.ResponseErrors.Any()?
                request.ResponseErrors: null);
            // A null Items array counts as zero lines.
            destination.LineItemCount = shoppingCart.Items?.Length ?? 0;

            var total = this.EntityFactory.Create<CommerceTotal>("Total");
            total.Amount = shoppingCart.TotalAmount;
            // The currency comes from DefaultCurrency, not from the cart.
            total.CurrencyCode = DefaultCurrency;
            // An empty string gives 0. Otherwise the value is parsed with the invariant culture
            // after RemoveCurrencySymbol, so the decimal separator must be a period. For example,
            // a stripped value of "12.50" gives 12.50M. A value that is not numeric makes
            // Convert.ToDecimal throw.
            total.Subtotal = string.IsNullOrEmpty(shoppingCart.SubtotalWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(shoppingCart.SubtotalWithCurrency), CultureInfo.InvariantCulture);
            total.OrderLevelDiscountAmount = shoppingCart.DiscountAmount;
            total.ShippingTotal = string.IsNullOrEmpty(shoppingCart.ChargeAmountWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(shoppingCart.ChargeAmountWithCurrency), CultureInfo.InvariantCulture);
            var taxTotal = this.EntityFactory.Create<TaxTotal>("TaxTotal");
            taxTotal.Amount = string.IsNullOrEmpty(shoppingCart.TaxAmountWithCurrency) ? 0M : Convert.ToDecimal(this.RemoveCurrencySymbol(shoppingCart.TaxAmountWithCurrency), CultureInfo.InvariantCulture);
            total.TaxTotal = taxTotal;
            destination.Total = total;
            destination.CurrencyCode = DefaultCurrency;

            if (shoppingCart.LoyaltyCardId != null)
                destination.LoyaltyCardID = shoppingCart.LoyaltyCardId;

            var parties = new List<CommerceParty>();
            if (shoppingCart.ShippingAddress != null)
            {
                var translateAddressRequest = new TranslateAddressToEntityRequest
                {
                    TranslateSource = shoppingCart.ShippingAddress
                };
                var addressResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", translateAddressRequest);
                var partyAddress = addressResult.TranslatedEntity;
                parties.Add(partyAddress);

                // The buyer is taken from the translated cart-level address, so it is set only
                // when the cart has a shipping address.
                destination.BuyerCustomerParty = new CartParty { Name = partyAddress.Name, PartyID = partyAddress.PartyId };
            }
            
            var shippingCosts = new List<Sitecore.Commerce.Entities.Carts.ShippingInfo>();
            // A cart-wide delivery mode yields one shipping entry that covers every line. Items is
            // skipped when null, so a cart with a delivery mode but a null Items gets an entry
            // that covers no lines.
            if (shoppingCart.DeliveryModeId != null)
            {
                var lineIds = new List<string>();
                if (shoppingCart.Items != null)
                {
                    foreach (var line in shoppingCart.Items)
                    {
                        lineIds.Add(line.LineId);
                    }
                }

                var shippingInfo = this.EntityFactory.Create<CommerceShippingInfo>("ShippingInfo");
                shippingInfo.ExternalId = shoppingCart.DeliveryModeId;
                shippingInfo.ShippingMethodID = shoppingCart.DeliveryModeId;
                // At cart level the party id is the address RecordId. Line-level entries use the
                // LineId instead, matching the PartyId given to line parties below.
                shippingInfo.PartyID = shoppingCart.ShippingAddress != null ? shoppingCart.ShippingAddress.RecordId.ToString(CultureInfo.InvariantCulture) : string.Empty;
                shippingInfo.LineIDs = lineIds.AsReadOnly();
                shippingCosts.Add(shippingInfo);
            }

            var lines = new Collection<Connect.CommerceServer.Orders.Models.CommerceCartLine>();
            if (shoppingCart.Items != null)
            {
                var count = 0;
                foreach (var cartLine in shoppingCart.Items)
                {
                    var translateLineRequest = new TranslateShoppingCartItemToEntityRequest
                    {
                        TranslateSource = cartLine
                    };
                    var translateLineResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateShoppingCartItemToEntityRequest, TranslateShoppingCartItemToEntityResult>("translate.shoppingCartItemToEntity", translateLineRequest);
                    var commerceCartLine = translateLineResult.TranslatedEntity;
                    // Line numbers are 1-based and follow the order of Items. The pre-increment
                    // gives the first item 1, the second 2, and so on.
                    commerceCartLine.LineNumber = (uint)++count;
                    lines.Add(commerceCartLine);

                    // A line's own address is used only when the cart has no shipping address. Its
                    // PartyId and ExternalId are set to the LineId so that the shipping entry
                    // built below can point to it by that id.
                    if (cartLine.ShippingAddress != null && shoppingCart.ShippingAddress == null)
                    {
                        var partyLinerequest = new TranslateAddressToEntityRequest
                        {
                            TranslateSource = cartLine.ShippingAddress
                        };

                        var addressResultLine = PipelineUtility.RunDynamicsConnectPipeline<TranslateAddressToEntityRequest, TranslateAddressToEntityResult>("translate.addressToEntity", partyLinerequest);
                        addressResultLine.TranslatedEntity.PartyId = cartLine.LineId;
                        addressResultLine.TranslatedEntity.ExternalId = cartLine.LineId;
                        parties.Add(addressResultLine.TranslatedEntity);
                    }

                    // A per-line shipping entry is created only when the cart has no delivery
                    // mode. A cart with a delivery mode therefore has exactly one shipping entry,
                    // built above. Without one, it has one entry for each line that has its own
                    // mode.
                    if (cartLine.DeliveryModeId != null && shoppingCart.DeliveryModeId == null)
                    {
                        var shippingInfo = this.EntityFactory.Create<CommerceShippingInfo>("ShippingInfo");
                        shippingInfo.ExternalId = cartLine.DeliveryModeId;
                        shippingInfo.ShippingMethodID = cartLine.DeliveryModeId;
                        shippingInfo.PartyID = cartLine.LineId;
                        var lineIds = new List<string>();
                        lineIds.Add(cartLine.LineId);
                        shippingInfo.LineIDs = lineIds.AsReadOnly();
                        shippingCosts.Add(shippingInfo);
                    }
                }
            }

            var adjustments = new List<CartAdjustment>();
            // Each code becomes a discount adjustment whose description is the code. Duplicate
            // codes produce duplicate adjustments.
            if (shoppingCart.DiscountCodes != null && shoppingCart.DiscountCodes.Length > 0)
            {
                foreach (var discountCode in shoppingCart.DiscountCodes)
                {
                    var adjustment = this.EntityFactory.Create<CartAdjustment>("CartAdjustment");
                    adjustment.IsCharge = false;
                    adjustment.Description = discountCode;
                    adjustments.Add(adjustment);
                }
            }

            // The derived line and party types are cast to the base types the cart properties
            // expect, then wrapped read-only.
            destination.Lines = lines.Cast<CartLine>().ToList().AsReadOnly();
            destination.Parties = parties.Cast<Party>().ToList().AsReadOnly();
            destination.Shipping = shippingCosts.AsReadOnly();
            destination.Adjustments = adjustments.AsReadOnly();
        }

        protected override CommerceCart GetTranslateDestination(TranslateShoppingCartToEntityRequest request)
        {
            // The destination cart is created through the entity factory under the name "Cart".
            return this.EntityFactory.Create<CommerceCart>("Cart");
        }
    }
}
