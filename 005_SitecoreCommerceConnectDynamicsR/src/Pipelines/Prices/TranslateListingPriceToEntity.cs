/*
 * Converts a Dynamics listing price, received as a dynamic object, into a commerce price entity.
 * The destination comes from the entity factory, the base translation runs first, and then list
 * price, amount and currency code are set from the source. For each price, the formatted string
 * with currency is tried first and the plain number is the fallback.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Prices
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Defines the Get price entity class.
    /// </summary>
    public class TranslateListingPriceToEntity : TranslateDynamicsToEntity<TranslateListingPriceToEntityRequest, TranslateListingPriceToEntityResult, Connect.CommerceServer.Orders.Models.CommercePrice>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateListingPriceToEntity" /> class.
        /// </summary>
        /// <param name="entityFactory">The entity factory.</param>
        public TranslateListingPriceToEntity(Sitecore.Commerce.Entities.IEntityFactory entityFactory) : base(entityFactory)
        {
        }

        /// <summary>
        /// Translates a specified listing price from Dynamics to a price entity.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected override void Translate(TranslateListingPriceToEntityRequest request, dynamic source, Connect.CommerceServer.Orders.Models.CommercePrice destination)
        {
            // Casting to object binds this call statically to the base method instead of
            // dispatching it at run time.
            base.Translate(request, (object)source, destination);

            // A null or empty string gives 0; otherwise the text returned by RemoveCurrencySymbol
            // is parsed with the invariant culture, so "." is the decimal separator.
            destination.ListPrice = string.IsNullOrEmpty(source.AdjustedPriceWithCurrency) ? 0M : Convert.ToDecimal(RemoveCurrencySymbol(source.AdjustedPriceWithCurrency), CultureInfo.InvariantCulture);
            // The numeric field is used only when the string gave zero, so an empty string with
            // AdjustedPrice 12.5 yields 12.5.
            if (destination.ListPrice == 0 && source.AdjustedPrice != 0)
            {
                destination.ListPrice = Convert.ToDecimal(source.AdjustedPrice, CultureInfo.InvariantCulture);
            }

            // Amount follows the same string-then-number rule, using the base price fields.
            destination.Amount = string.IsNullOrEmpty(source.BasePriceWithCurrency) ? 0M : Convert.ToDecimal(RemoveCurrencySymbol(source.BasePriceWithCurrency), CultureInfo.InvariantCulture);
            if (destination.Amount == 0 && source.BasePrice != 0)
            {
                destination.Amount = Convert.ToDecimal(source.BasePrice, CultureInfo.InvariantCulture);
            }

            destination.CurrencyCode = source.CurrencyCode;
        }

        protected override Connect.CommerceServer.Orders.Models.CommercePrice GetTranslateDestination(TranslateListingPriceToEntityRequest request)
        {
            // Each call asks the factory for a new entity under the "Price" key.
            return EntityFactory.Create<Connect.CommerceServer.Orders.Models.CommercePrice>("Price");
        }
    }
}
