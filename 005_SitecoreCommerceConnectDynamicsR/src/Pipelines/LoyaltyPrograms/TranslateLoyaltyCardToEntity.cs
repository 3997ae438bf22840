/*
 * Converts a loyalty card returned by the Dynamics Retail loyalty service into the Commerce
 * LoyaltyCard entity. The pipeline's base class obtains the destination from
 * GetTranslateDestination and then calls Translate. Translate copies the card's identifiers and
 * passes each nested source collection to a virtual helper. The helpers for reward points and
 * loyalty groups build new factory-created entities and return them as read-only collections.
 * Loyalty groups are translated together with their card tiers and tiers.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.LoyaltyPrograms
{
  using System.Collections.Generic;
  using Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms;
  using Sitecore.Commerce.Connect.DynamicsRetail.LoyaltyService;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Entities.LoyaltyPrograms;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Globalization;
  using System;
  using LoyaltyCard = Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms.LoyaltyCard;
  using LoyaltyCardTenderType = Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms.LoyaltyCardTenderType;
  using LoyaltyRewardPoint = Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyRewardPoint;
  using LoyaltyProgramStatus = Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyProgramStatus;
  using LoyaltyCardTier = Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyCardTier;
  using LoyaltyTier = Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyTier;

  /// <summary>
  /// Transforms a DynamicsRetail loyalty card to a LoyaltyCard entity.
  /// </summary>
  public class TranslateLoyaltyCardToEntity : TranslateDynamicsToEntity<TranslateLoyaltyCardToEntityRequest, TranslateLoyaltyCardToEntityResult, Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms.LoyaltyCard>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TranslateLoyaltyCardToEntity"/> class.
    /// </summary>
    /// <param name="entityFactory">The entity factory.</param>
    public TranslateLoyaltyCardToEntity(IEntityFactory entityFactory)
      : base(entityFactory)
    {
    }

    /// <summary>
    /// Translates the specified request.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <param name="source">The loyalty card retrieved from DynamicsRetail.</param>
    /// <param name="destination">The Entity to fill out from the source.</param>
    protected override void Translate(TranslateLoyaltyCardToEntityRequest request, dynamic source, LoyaltyCard destination)
    {
      // The cast to object makes this base call bind at compile time rather than through dynamic
      // dispatch. The base fields are filled first, so the assignments below overwrite any field
      // that both set.
      base.Translate(request, (object)source, destination);

      // The card number serves as both the external identifier and the card number, so the two
      // stay equal after translation.
      destination.ExternalId = source.CardNumber;
      destination.CardNumber = source.CardNumber;
      destination.CustomerId = source.CustomerAccount;
      // Each helper receives a member of the dynamic source, so its overload is resolved at
      // runtime. A null collection fails inside Any in the helper.
      destination.RewardPoints = TranslateRewardPoints(source.RewardPoints);
      destination.LoyaltyPrograms = TranslateLoyaltyPrograms(source.LoyaltyGroups);
      destination.CardTenderType = TranslateCardTenderType(source.CardTenderType);
    }

    /// <summary>
    /// Gets the destination to translate to.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>
    /// The entity to translate to.
    /// </returns>
    protected override LoyaltyCard GetTranslateDestination(TranslateLoyaltyCardToEntityRequest request)
    {
      // The entity is created through the factory under the "LoyaltyCard" key rather than with
      // new.
      return EntityFactory.Create<LoyaltyCard>("LoyaltyCard");
    }

    protected virtual LoyaltyCardTenderType TranslateCardTenderType(LoyaltyService.LoyaltyCardTenderType sourceCardTenderType)
    {
      // The tender type keeps both the enum's integer value and its name. For a value outside the
      // defined members, ToString returns the number as text.
      var tenderType = new LoyaltyCardTenderType((int) sourceCardTenderType, sourceCardTenderType.ToString());
      return tenderType;
    }

    protected virtual ReadOnlyCollection<LoyaltyRewardPoint> TranslateRewardPoints(IList<LoyaltyService.LoyaltyRewardPoint> sourceRewardPoints)
    {
      List<LoyaltyRewardPoint> newRewardPoints = new List<LoyaltyRewardPoint>();
      // Empty input yields an empty read-only collection rather than null.
      if (!sourceRewardPoints.Any())
        return newRewardPoints.AsReadOnly();

      foreach (var sourcePoint in sourceRewardPoints)
      {
        // The concrete Dynamics Retail reward point is created, and it is stored in a list of the
        // Commerce base type.
        var newPoint = this.EntityFactory.Create<Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms.LoyaltyRewardPoint>("LoyaltyRewardPoint");
        newPoint.ActivePoints = sourcePoint.ActivePoints;
        newPoint.Description = sourcePoint.Description;
        newPoint.ExpiredPoints = sourcePoint.ExpiredPoints;
        // The redeemable flag becomes a two-way enum: true maps to Redeemable and false maps to
        // NotRedeemable.
        newPoint.RewardPointType = sourcePoint.IsRedeemable ? RewardPointType.Redeemable : RewardPointType.NotRedeemable;
        newPoint.IssuedPoints = sourcePoint.IssuedPoints;
        newPoint.CurrencyCode = sourcePoint.RewardPointCurrency;
        newPoint.UsedPoints = sourcePoint.UsedPoints;
        newPoint.RewardPointId = sourcePoint.RewardPointId;
        newRewardPoints.Add(newPoint);
      }

      return newRewardPoints.AsReadOnly();
    }

    protected virtual ReadOnlyCollection<LoyaltyProgramStatus> TranslateLoyaltyPrograms(IList<LoyaltyService.LoyaltyGroup> sourceLoyaltyGroups)
    {
      List<LoyaltyProgramStatus> newGroups = new List<LoyaltyProgramStatus>();
      if (!sourceLoyaltyGroups.Any())
        return newGroups.AsReadOnly();

      foreach (var sourceGroup in sourceLoyaltyGroups)
      {
        var programStatus = this.EntityFactory.Create<LoyaltyProgramStatus>("LoyaltyProgramStatus");
        // The numeric record id becomes a culture-invariant string, so the external id does not
        // depend on the server locale.
        programStatus.ExternalId = sourceGroup.RecordId.ToString(CultureInfo.InvariantCulture);
        programStatus.Name = sourceGroup.Name;
        programStatus.Description = sourceGroup.Description;
        var cardTiers = new List<LoyaltyCardTier>();
        foreach (var sourceCardTier in sourceGroup.LoyaltyCardTiers)
        {
          var cardTier = this.EntityFactory.Create<LoyaltyCardTier>("LoyaltyCardTier");
          cardTier.TierId = sourceCardTier.TierId;
          DateTime from;
          DateTime to;
          // When TryParse fails, including on null, it leaves the out value at DateTime.MinValue,
          // so a missing or unreadable date is stored as MinValue.
          DateTime.TryParse(sourceCardTier.ValidFromFriendly, CultureInfo.InvariantCulture, DateTimeStyles.None, out from);
          cardTier.ValidFrom = from;
          DateTime.TryParse(sourceCardTier.ValidToFriendly, CultureInfo.InvariantCulture, DateTimeStyles.None, out to);
          cardTier.ValidTo = to;
          cardTiers.Add(cardTier);
        }
        List<LoyaltyTier> tiers = new List<LoyaltyTier>();
        // Group tiers carry the record id, description and level, while card tiers above carry
        // only the tier id and validity window.
        foreach (var sourceTier in sourceGroup.LoyaltyTiers)
        {
          var tier = this.EntityFactory.Create<LoyaltyTier>("LoyaltyTier");
          tier.ExternalId = sourceTier.RecordId.ToString(CultureInfo.InvariantCulture);
          tier.Description = sourceTier.Description;
          tier.TierId = sourceTier.TierId;
          tier.TierLevel = sourceTier.TierLevel;
          tiers.Add(tier);
        }
        // Both tier lists are exposed read-only, so callers cannot change a program's tiers after
        // translation.
        programStatus.LoyaltyCardTiers = cardTiers.AsReadOnly();
        programStatus.LoyaltyTiers = tiers.AsReadOnly();
        newGroups.Add(programStatus);
      }

      return newGroups.AsReadOnly();
    }
  }
}
