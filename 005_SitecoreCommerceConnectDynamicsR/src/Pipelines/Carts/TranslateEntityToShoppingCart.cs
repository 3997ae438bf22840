/*
 * Copies a commerce cart onto a Dynamics shopping cart object for the cart-translation pipeline.
 * Cart header fields and totals are set directly. Each cart line is sent through the
 * shopping-cart-item translation pipeline, and the first party named Shipping is sent through the
 * address translation pipeline. Each result is assigned to the destination. The destination is
 * typed as object and written through dynamic binding, so property names are resolved only at run
 * time.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;
using Sitecore.Commerce.Connect.DynamicsRetail.ShoppingCartService;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Carts
{
    /// <summary>
    /// Defines a pipeline processor to transform the Commerce entity to Dynamics shopping cart
    /// </summary>
    public class TranslateEntityToShoppingCart : TranslateEntityToDynamics<TranslateEntityToShoppingCartRequest, TranslateEntityToShoppingCartResult, CommerceCart>
    {
        /// <summary>
        /// Translates the specified source.
        /// </summary>
        /// <param name="source">The souce entity.</param>
        /// <param name="destination">The destination entity.</param>
        /// <param name="result">The result need to be returned.</param>
        protected override void Translate(CommerceCart source, object destination, TranslateEntityToShoppingCartResult result)
        {
            // The base translation runs first, and the cart-specific fields are written after it.
            base.Translate(source, destination, result);

            // Dynamic binding means a property missing on the destination fails at run time with a
            // binder exception, not at compile time.
            dynamic dynamicCart = destination;
            dynamicCart.CartId = source.ExternalId;
            dynamicCart.Name = source.Name;
            dynamicCart.CartType = this.GetCartType(source.CartType);

            // Sets the total amount
            if (source.Total is CommerceTotal commerceTotal)
            {
                dynamicCart.TotalAmount = commerceTotal.Amount;
                // Invariant culture keeps the decimal separator fixed, so 12.5 becomes "12.5"
                // whatever the thread culture is.
                dynamicCart.TaxAmountWithCurrency = commerceTotal.TaxTotal.Amount.ToString(CultureInfo.InvariantCulture);
                dynamicCart.ChargeAmountWithCurrency = commerceTotal.ShippingTotal.ToString(CultureInfo.InvariantCulture);
            }

            // The list starts empty, so a cart with no lines still gets an empty Items array
            // rather than null.
            Collection<TransactionItem> transactionItems = new Collection<TransactionItem>();

            if (source.Lines != null && source.Lines.Any())
            {
                // Each line gets its own request with a fresh TransactionItem. The Select is lazy,
                // so the pipelines run one by one as the loop enumerates, in line order. Cast
                // throws if a line is not a CommerceCartLine.
                foreach (var newTransactionItem in source.Lines.Cast<CommerceCartLine>().Select(line => new TranslateEntityToShoppingCartItemRequest()
                {
                    TranslateSource = line,
                    TranslateDestination = new TransactionItem(),
                }).Select(translateRequest => PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToShoppingCartItemRequest, TranslateEntityToShoppingCartItemResult>("translate.entityToShoppingCartItem", translateRequest)))
                {
                    transactionItems.Add(newTransactionItem.TranslatedObject as TransactionItem);
                }
            }

            // Sets the transaction items.
            dynamicCart.Items = transactionItems.ToArray();

            if (source.Parties != null && source.Parties.Any())
            {
                // The party name is matched case-insensitively, so "SHIPPING" also matches. Only
                // the first match is used, and if nothing matches, ShippingAddress is left unset.
                var shipping = source.Parties.Cast<CommerceParty>().FirstOrDefault(p => !string.IsNullOrEmpty(p.Name) && p.Name.Equals("Shipping", StringComparison.OrdinalIgnoreCase));
                if (shipping != null)
                {
                    var addressRequest = new TranslateEntityToAddressRequest()
                    {
                        TranslateSource = shipping,
                        TranslateDestination = new Address()
                    };
                    var partyResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToAddressRequest, TranslateEntityToAddressResult>("translate.entityToAddress", addressRequest);
                    dynamicCart.ShippingAddress = partyResult.TranslatedObject;
                }
            }

            if (source.Shipping != null && source.Shipping.Any())
            {
                // Only the first shipping entry supplies the delivery mode, and any later entries
                // are ignored.
                var shipInfo = source.Shipping.FirstOrDefault();
                if (shipInfo != null)
                {
                    dynamicCart.DeliveryModeId = shipInfo.ShippingMethodID;
                }
            }
        }

        /// <summary>
        /// Gets the type of the cart.
        /// </summary>
        /// <param name="cartType">Type of the cart.</param>
        /// <returns>The cart type.</returns>
        protected virtual CartType GetCartType(string cartType)
        {
            // A null type throws here instead of falling back to None.
            Assert.ArgumentNotNull(cartType, nameof(cartType));

            // The parse ignores case, and any string that matches no member yields CartType.None.
            bool result = Enum.TryParse(cartType, true, out CartType resultCartType);
            if (result)
            {
                return resultCartType;
            }

            return CartType.None;
        }
    }
}
