using System;
using System.Globalization;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Entities.LoyaltyPrograms;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
    public class TranslateLoyaltyCardTransactionToEntity : TranslateDynamicsToEntity<TranslateLoyaltyCardTransactionToEntityRequest, TranslateLoyaltyCardTransactionToEntityResult, LoyaltyCardTransaction>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslateLoyaltyCardTransactionToEntity" /> class.
        /// </summary>
        /// <param name="entityFactory">A factory to create a new entity.</param>
        public TranslateLoyaltyCardTransactionToEntity(IEntityFactory entityFactory)
          : base(entityFactory)
        {         
        }

        /// <summary>
        ///  Contains the method for transforming a source Dynamics entity into a Sitecore entity with Dynamics preferences translated.
        /// </summary>
        /// <param name="request">The translation request containing source, destination and repository.</param>
        /// <param name="source">The source Dynamics entity.</param>
        /// <param name="destination">The destination Sitecore entity.</param>
        protected override void Translate(TranslateLoyaltyCardTransactionToEntityRequest request, object source, LoyaltyCardTransaction destination)
        {
            // The base translation runs first so the fields set below overwrite anything it
            // assigned.
            base.Translate(request, source, destination);

            // The source is read through dynamic binding, so a missing or renamed member fails
            // only at run time.
            dynamic dynamicSource = source;

            destination.ExternalId = dynamicSource.TransactionId;
            destination.RewardPointAmount = dynamicSource.RewardPointAmountQuantity;
            // This assumes the factory-created entity already has a non-null EntryType; only its
            // Name is set here.
            destination.EntryType.Name = dynamicSource.EntryTypeFriendly;

            DateTime expirationDate;
            // A failed or null parse leaves expirationDate at DateTime.MinValue rather than
            // throwing, so an unreadable expiry is stored as the minimum date.
            DateTime.TryParse(dynamicSource.ExpirationDateFriendly, CultureInfo.InvariantCulture, DateTimeStyles.None, out expirationDate);
            destination.ExpirationDate = expirationDate;

            DateTime entryDate;
            // Same rule as the expiry date: an unparsable entry date becomes DateTime.MinValue.
            DateTime.TryParse(dynamicSource.EntryDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out entryDate);
            DateTime entryDateTime;
            // The date is re-rendered with the invariant short date pattern so the joined "date
            // time" string parses under the same culture. If the entry date failed to parse, the
            // default date is used and only the time of day carries over.
            DateTime.TryParse(entryDate.ToString("d", CultureInfo.InvariantCulture) + " " + dynamicSource.EntryTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out entryDateTime);
            destination.EntryDateTime = entryDateTime;
            destination.ShopName = dynamicSource.ChannelName;
        }

        /// <summary>
        /// Creates the destination entity using the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>
        /// The result of the Create function. Conventionally, the external id should be prefilled.
        /// </returns>
        protected override LoyaltyCardTransaction GetTranslateDestination(TranslateLoyaltyCardTransactionToEntityRequest request)
        {
            return this.EntityFactory.Create<LoyaltyCardTransaction>("LoyaltyCardTransaction");
        }

        /// <summary>
        /// Translates the type of the source loyalty reward point entry.
        /// </summary>
        /// <param name="sourceLoyaltyRewardPointEntryType">Type of the source loyalty reward point entry.</param>
        /// <returns>
        /// Returns a Sitecore LoyaltyRewardPointEntryType entity
        /// </returns>
        protected virtual LoyaltyRewardPointEntryType TranslateLoyaltyRewardPointEntryType(
          LoyaltyService.LoyaltyRewardPointEntryType sourceLoyaltyRewardPointEntryType)
        {
            // The entry type id is the numeric enum value and its name is the enum member name.
            return new LoyaltyRewardPointEntryType((int)sourceLoyaltyRewardPointEntryType,
              sourceLoyaltyRewardPointEntryType.ToString());
        }
    }
}
