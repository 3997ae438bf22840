/*
 * Gets the delivery choices for a cart from the checkout service, both for the cart as a whole and
 * for each cart line. The cart's external id is sent to the service. The returned header
 * preference types become the result's shipping options. Each line preference becomes a
 * LineShippingOption that carries the line id and its own translated options.
 * TranslateShippingOption maps each service preference type to a ShippingOption with a type and a
 * localized name and description.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Shipping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CheckoutService;
    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.Shipping;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Commerce.Services;
    using Sitecore.Commerce.Services.Shipping;
    using Sitecore.Diagnostics;
    using Sitecore.Globalization;

    /// <summary>
    /// Defines a pipeline processor that gets the shipping options
    /// </summary>
    public class GetShippingOptions : DynamicsPipelineServiceProcessor<IExtendedCheckoutServiceChannel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetShippingOptions"/> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public GetShippingOptions(IEntityFactory entityFactory)
        {
            // A null factory is rejected here because every shipping option and line entry is
            // created through it.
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
            GetShippingOptionsRequest request;
            GetShippingOptionsResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                // Inside the try, so the handler below only records exceptions that are
                // ArgumentException or one of its subclasses.
                Assert.IsNotNull(request.Cart, "request.Cart");

                // The cart is identified to the checkout service by its ExternalId.
                var shoppingCartId = request.Cart.ExternalId;

                using (var client = GetClient())
                {
                    // The client is disposed when the using block ends, including when an
                    // exception leaves it.
                    var response = client.GetDeliveryPreferencesExtended(shoppingCartId);

                    result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

                    if (result.Success)
                    {
                        var deliveryPreferences = response.CartDeliveryPreferences;

                        // Cart-level options: each header preference type is translated in the
                        // service's order, and ToList evaluates them while the client is still
                        // open.
                        var availableOptions = deliveryPreferences.HeaderDeliveryPreferenceTypes.Select(this.TranslateShippingOption).ToList();

                        result.ShippingOptions = availableOptions.AsReadOnly();

                        var lines = new List<LineShippingOption>();

                        // Each line preference yields its own LineShippingOption; with no line
                        // preferences the result gets an empty read-only collection.
                        foreach (var deliveryPreference in deliveryPreferences.LineDeliveryPreferences)
                        {
                            var line = this.EntityFactory.Create<LineShippingOption>("LineShippingOption");
                            line.LineId = deliveryPreference.LineId;
                            // Per-line options go through the same translation as the header
                            // options, so a given preference type gets the same name on a line and
                            // on the cart.
                            line.ShippingOptions = deliveryPreference.DeliveryPreferenceTypes.Select(this.TranslateShippingOption).ToList().AsReadOnly();

                            lines.Add(line);
                        }

                        result.LineShippingPreferences = lines.AsReadOnly();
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

        /// <summary>
        /// Translates the shipping option entity.
        /// </summary>
        /// <param name="deliveryPreference">The DeliveryPreferenceType.</param>
        /// <returns>
        /// A ShippingOption object.
        /// </returns>
        protected virtual ShippingOption TranslateShippingOption(DeliveryPreferenceType deliveryPreference)
        {
            Assert.ArgumentNotNull(deliveryPreference, "deliveryPreference");

            // A new option is created on every call, so the header and line lists never share
            // instances.
            var option = this.EntityFactory.Create<ShippingOption>("ShippingOption");

            // Each known preference maps to the ShippingOptionType of the same name; Name and
            // Description receive the same text from Translate.Text, which looks the phrase up for
            // the current language.
            switch (deliveryPreference)
            {
                case DeliveryPreferenceType.ElectronicDelivery:
                    option.ShippingOptionType = ShippingOptionType.ElectronicDelivery;
                    option.Name = Translate.Text("Email");
                    option.Description = Translate.Text("Email");
                    break;

                case DeliveryPreferenceType.DeliverItemsIndividually:
                    option.ShippingOptionType = ShippingOptionType.DeliverItemsIndividually;
                    option.Name = Translate.Text("Select delivery options by item");
                    option.Description = Translate.Text("Select delivery options by item");
                    break;

                case DeliveryPreferenceType.PickupFromStore:
                    option.ShippingOptionType = ShippingOptionType.PickupFromStore;
                    option.Name = Translate.Text("Pick up items in store");
                    option.Description = Translate.Text("Pick up items in store");
                    break;

                case DeliveryPreferenceType.ShipToAddress:
                    option.ShippingOptionType = ShippingOptionType.ShipToAddress;
                    option.Name = Translate.Text("Ship items");
                    option.Description = Translate.Text("Ship items");
                    break;

                default:
                    // Any value not matched above maps to None, so an unrecognized preference
                    // yields an option rather than an error.
                    option.ShippingOptionType = ShippingOptionType.None;
                    option.Name = Translate.Text("No delivery preference");
                    option.Description = Translate.Text("No delivery preference");
                    break;
            }

            // The option is returned to the Select calls in Process, which place it either in the
            // header list or in a line's list.
            return option;
        }
    }
}
