/*
 * Builds the list of payment methods a cart may use from the tender types that the channel service
 * reports. Pay card and loyalty card payment are offered whenever the service enables them. Gift
 * card payment is added only for a CommerceCart whose lines do not include the gift card item.
 * Options are created through the entity factory in a fixed order (pay card, then gift card, then
 * loyalty card) and stored read-only on the result. Service errors and argument exceptions mark
 * the result as failed before the next processor is called.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Payments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ChannelService;
    using Connect.CommerceServer.Orders.Models;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Payments;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Services.Payments;
    using Sitecore.Diagnostics;
    using GetPaymentOptionsRequest = Sitecore.Commerce.Connect.DynamicsRetail.Services.Payments.GetPaymentOptionsRequest;

    /// <summary>
    /// Defines a pipeline processor that gets the payments options
    /// </summary>
    public class GetPaymentOptions : DynamicsPipelineServiceProcessor<IExtendedChannelServiceChannel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPaymentOptions"/> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public GetPaymentOptions(IEntityFactory entityFactory)
        {
            // A null factory is rejected here because every option is created through it.
            Assert.ArgumentNotNull(entityFactory, "entityFactory");

            this.EntityFactory = entityFactory;
        }

        /// <summary>
        /// Gets or sets the entity factory.
        /// </summary>
        public IEntityFactory EntityFactory { get; set; }

        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        public override void Process(ServicePipelineArgs args)
        {
            GetPaymentOptionsRequest request;
            GetPaymentOptionsResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            // Checked outside the try, so a null cart is not recorded as a system message and the
            // next processor is not reached.
            Assert.IsNotNull(request.Cart, "request.Cart");
            // The as cast yields null for any cart that is not a CommerceCart; such carts never
            // get the gift card option.
            var commerceCart = request.Cart as CommerceCart;

            try
            {
                using (var client = GetClient())
                {
                    var response = client.GetChannelTenderTypesExtended();

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        // Stays empty when none of the three tender flags is set, giving an empty
                        // read-only list rather than null.
                        var paymentOptions = new List<PaymentOption>();

                        if (response.HasCreditCardPayment)
                        {
                            var payCardOption = this.EntityFactory.Create<PaymentOption>("PaymentOption");
                            payCardOption.PaymentOptionType = PaymentOptionType.PayCard;
                            paymentOptions.Add(payCardOption);
                        }

                        //Offer gift card payment only when the cart does not contain a gift card item
                        if (response.HasGiftCardPayment && !string.IsNullOrEmpty(response.GiftCardItemId))
                        {
                            var giftCardItemId = response.GiftCardItemId;

                            // Example: with GiftCardItemId "GIFT", a line whose ItemId is "gift"
                            // matches under OrdinalIgnoreCase, so no gift card option is added.
                            // With no matching line, or a cart with no lines, the option is added.
                            if (commerceCart != null &&
                                !commerceCart.Lines.Any(
                                    l =>
                                        ((string)l.GetPropertyValue("ItemId"))
                                            .Equals(giftCardItemId, StringComparison.OrdinalIgnoreCase)))
                            {
                                var payGiftCardOption = this.EntityFactory.Create<PaymentOption>("PaymentOption");
                                payGiftCardOption.PaymentOptionType = PaymentOptionType.PayGiftCard;
                                paymentOptions.Add(payGiftCardOption);
                            }
                        }

                        // Checked separately from the gift card rule, so loyalty card payment does
                        // not depend on what the cart contains.
                        if (response.HasLoyaltyCardPayment)
                        {
                            var payLoyaltyCardOption = this.EntityFactory.Create<PaymentOption>("PaymentOption");
                            payLoyaltyCardOption.PaymentOptionType = PaymentOptionType.PayLoyaltyCard;
                            paymentOptions.Add(payLoyaltyCardOption);
                        }

                        // The read-only wrapper keeps callers from adding or removing options on
                        // the result.
                        result.PaymentOptions = paymentOptions.AsReadOnly();
                    }
                }
            }
            catch (ArgumentException ex)
            {
                result.Success = false;
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            // Call the next processor
            base.Process(args);
        }
    }
}
