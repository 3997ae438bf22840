/*
 * Turns a gift card object returned by Dynamics Retail into a commerce GiftCard entity:
 * GetTranslateDestination supplies an empty entity from the factory, and Translate then copies the
 * card's fields onto it.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.GiftCards
{
	using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Entities.GiftCards;

    public class TranslateGiftCardToEntity : TranslateDynamicsToEntity<TranslateGiftCardToEntityRequest, TranslateGiftCardToEntityResult, GiftCard>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateGiftCardToEntity"/> class.
        /// </summary>
        public TranslateGiftCardToEntity(IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }

        protected override void Translate(TranslateGiftCardToEntityRequest request, object source, GiftCard destination)
        {
            // Base mapping runs first, so the three assignments below overwrite any same-named
            // values it set.
            base.Translate(request, source, destination);

			// Members are looked up at runtime, so a source without one of them throws rather than
			// leaving a default.
			dynamic dynSource = source;
			destination.ExternalId = dynSource.GiftCardId;
            destination.CurrencyCode = dynSource.CurrencyCode;
            destination.Balance = dynSource.Balance;
        }

        protected override GiftCard GetTranslateDestination(TranslateGiftCardToEntityRequest request)
        {
            return EntityFactory.Create<GiftCard>("GiftCard");
        }
    }
}
